/*
 * Loads the in-progress region list once at construction from the data service under
 * Radar.InProgress, or starts empty, and writes the whole list back after each change.
 * SetRegionOpen marks the region open among the available places, saves them, and then drops the
 * region from the in-progress list.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.GlobalMap;
using Survival.Models;

namespace Regions.Managers
{
    /// <summary>
    /// The radar station's regions: which are being scanned now (saved) and opening a scanned one
    /// on the sea map.
    /// </summary>
    public class RadarManager
    {
        private const string SaveKey = "Radar.InProgress";

        private readonly IDataService _dataService;
        private readonly AvailablePlacesManager _places;
        private readonly RegionsInProgress _inProgress;

        public RadarManager(IDataService dataService, AvailablePlacesManager places)
        {
            _dataService = dataService;
            _places = places;
            // Has is checked first, so a first run starts with an empty list instead of reading a
            // missing key.
            _inProgress = _dataService.Has(SaveKey)
                ? _dataService.GetObject<RegionsInProgress>(SaveKey)
                : new RegionsInProgress();
        }

        public bool RegionInProgress(string region)
        {
            return _inProgress.Regions.Contains(region);
        }

        public void SetRegionInProgress(string region)
        {
            // List.Add keeps duplicates, and the Remove in SetRegionOpen takes out only the first
            // copy.
            _inProgress.Regions.Add(region);
            Save();
        }

        public void Clear()
        {
            _inProgress.Regions.Clear();
            Save();
        }

        /// <summary>
        /// The region's number is the digits of its uid, e.g. "Region3" opens region 3 of the map.
        /// </summary>
        public void SetRegionOpen(string region)
        {
            // Every digit of the uid is joined in order, so "Region12" gives 12. A uid without
            // digits makes int.Parse throw a FormatException.
            var index = int.Parse(new string(region.Where(char.IsDigit).ToArray()));
            var place = _places.Places.Regions.Find(r => r.Index == index);

            if (place == null)
            {
                // An index not yet on the map is added as an already open region.
                _places.Places.AddRegion(new PlaceInt(index, true, 0));
            }
            else
            {
                place.Open = true;
            }

            // The places are saved before the region leaves the in-progress list.
            _places.Save();
            _inProgress.Regions.Remove(region);
            Save();
        }

        private void Save()
        {
            _dataService.SetObject(SaveKey, _inProgress);
        }

        [System.Serializable]
        public class RegionsInProgress
        {
            public List<string> Regions = new List<string>();
        }
    }
}

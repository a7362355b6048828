/*
 * Maps region ids onto the cloud views set in the inspector, finding each cloud by a linear search
 * on RegiounUid. A visible region has its cloud deactivated, so "visible" means uncovered. Listen
 * wires the click callback only to clouds whose regions are in the given list, while Unlisten
 * clears every cloud.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class CloudsOnMapView : MonoBehaviour
    {
        [SerializeField] private Other.MapCloud[] _regions;

        public void Listen(Action<int> onCloudClick, List<int> availableForDiscover)
        {
            for (var i = 0; i < availableForDiscover.Count; i++)
            {
                var index = GetIndex(availableForDiscover[i]);
                if (index != -1)
                {
                    _regions[index].Listen(onCloudClick);
                }
            }
        }

        public void SetVisible(int region, bool visible)
        {
            var index = GetIndex(region);
            if(index < 0 || index >= _regions.Length) return;
            _regions[index].gameObject.SetActive(visible == false);
        }

        /// <summary>
        /// Returns -1 when no cloud carries the region; Listen and SetVisible both treat that as
        /// nothing to do.
        /// </summary>
        private int GetIndex(int region)
        {
            for (var i = 0; i < _regions.Length; i++)
            {
                if (_regions[i].RegiounUid == region)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetMaxRegions()
        {
            return _regions.Length;
        }

        public void Unlisten()
        {
            for (var i = 0; i < _regions.Length; i++)
            {
                _regions[i].Unlisten();
            }
        }
    }
}

using Acme.Cloud.DataService.Interfaces;
using Quests;
using UnityEngine;

namespace DefaultNamespace.Survival.StopTraining
{
    /// <summary>
    /// The player's choice to stop the quest hints (flashing buttons and markers); saved, so it
    /// holds in later sessions.
    /// </summary>
    public class StopTrainingManager
    {
        private const string SaveKey = "StopTraining";

        private readonly IDataService _dataService;

        public StopTrainingManager(IDataService dataService)
        {
            _dataService = dataService;
        }

        public bool IsStop
        {
            get { return _dataService.GetBool(SaveKey); }
        }

        public void Start(Quest quest)
        {
            Debug.Log("[StopTrainingManager] Stop training at quest " + (quest == null ? "none" : quest.Uid));
            _dataService.SetBool(SaveKey, true);
        }
    }
}

/*
 * Holds interstitial timing state and tutorial status. Tutorial completion comes from the saved
 * tutorial data at construction and later from the TutorialDone signal.
 */
using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace;
using Quests;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;


namespace Survival.Helpers
{
    public class InterstitialController
    {
        /// <summary>
        /// Seconds, added to Time.time by InitParameters.
        /// </summary>
        private const float TIME_TO_NEXT_ADV = 180;
        private const int STEPS_TO_NEXT_ADV = 3;

        private readonly TutorialDone _tutorialDone;
        private readonly PlayerManager _playerManager;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsManager _statistics;
        private readonly TutorialManager _tutorialManager;
        private readonly IDataService _dataService;
        private readonly StatisticsInc _statisticsInc;

        private bool _tutorDone;
        private float _time;
        private int _step;
        private int _showCount;
        private int _currestStartGame;

        public InterstitialController(
            TutorialDone tutorialDone,
            PlayerManager playerManager,
            AdvertiseShow advertise,
            StatisticsManager statistics,
            IDataService dataService,
            TutorialManager tutorialManager,
            StatisticsInc statisticsInc)
        {
            _tutorialDone = tutorialDone;
            _playerManager = playerManager;
            _advertise = advertise;
            _statistics = statistics;
            _dataService = dataService;
            _statisticsInc = statisticsInc;
            _tutorialManager = tutorialManager;
            // Without saved tutorial data the tutorial counts as not done until the signal
            // arrives.
            if (_tutorialManager.GetJson() != null)
                _tutorDone = _tutorialManager.GetJson().IsTutorialDone;
            else _tutorDone = false;
            _tutorialDone.Listen(OnTutorDone);
            InitParameters();
            // Runs after InitParameters, so _time starts at zero rather than at Time.time plus the
            // interval.
            _time = 0f;
        }


        public void Show()
        {
        }

        private void InitParameters()
        {
            _time = Time.time + TIME_TO_NEXT_ADV;
            _step = 0;
        }

        private void OnTutorDone()
        {
            _tutorDone = true;
        }

    }
}

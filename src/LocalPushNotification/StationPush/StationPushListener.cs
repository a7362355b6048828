/*
 * Schedules local notifications when the app goes to the background or quits, and cancels them
 * when it returns. Each scheduling pass asks the station, study and journey managers for their
 * remaining times and sends one localized push per timer. It then adds two free-coin reminders a
 * day for the next five days. Each kind uses its own ids: stations from 100, study 110, radar 111,
 * journey 113 and free coins 114 to 123, all inside the 100 to 125 range that the Android
 * provider's CancelAllPush clears.
 */
using System;
using System.Linq;
using Acme.Localization.Controllers;
using Push.Local;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace LocalPushNotification.StationPush
{
    public class StationPushListener : MonoBehaviour
    {
        private const int STATION_PUSH_ID = 100;
        private const int STUDY_PUSH_ID = 110;
        private const int RADAR_PUSH_ID = 111;
        private const int JOURNEY_PUSH_ID = 113;
        private const int FREE_COINS_PUSH_ID = 114;
        
        [Inject] private StationManager _stationManager;
        [Inject] private CraftStudiedInfoManager _craftStudied;
        [Inject] private JourneyManager _journeyManager;
        [Inject] private LocalPushController _pushController;
        [Inject] private LocalizationManager _localization;
        [Inject] private DefaultNamespace.AdvertiseShow _advertiseShow;
       
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                OnPause();
            } 
            else
            {
                // Resuming cancels every scheduled push and clears the advert flag, so the next
                // pause schedules pushes unless the flag is set again first.
                _pushController.CancelAllPush();
                
                _advertiseShow.IsAdvertiseShowNow = false;
            }
        }

        private void OnApplicationQuit()
        {
            // Quitting schedules without CancelAllPush or the advert check; each Create method
            // cancels its own ids just before sending.
            CreatePushes();
        }

        private void OnPause()
        {
            Debug.Log($"[Raft] IS ADV SHOW= {_advertiseShow.IsAdvertiseShowNow}");
            
            _pushController.CancelAllPush();
            
            // With an advert showing, the pause leaves nothing scheduled, since all pushes were
            // just cancelled.
            if (_advertiseShow.IsAdvertiseShowNow) return;
            
            CreatePushes();
        }

        private void CreatePushes()
        {
            Debug.Log("[Raft] CREATE LOCAL PUSH");
            
            CreateStationsPush();
            CreateStudyPush();
            CreateJourneyPush();
            CreateFreeCoinsPush();
        }

        private void CreateStationsPush()
        {
            var stationTimes = _stationManager.GetStationTimes();

            if (stationTimes == null || stationTimes.Count == 0) return;

            int id = STATION_PUSH_ID;

            // Only the first 10 timers are used; a radar entry goes to its fixed id without
            // advancing id, so station ids stay within 100 to 109.
            for (int i = 0; i < Mathf.Min(10, stationTimes.Count); i++)
            {
                if (stationTimes[i].StationName == "Radar")
                {
                    CreateRadarPush(stationTimes[i].Time);
                    continue;
                }
                
                Debug.Log($"[Raft] push station name = {stationTimes[i].StationName}");
                Debug.Log($"[Raft] push station time = {stationTimes[i].Time}");
                Debug.Log($"[Raft] push station item = {stationTimes[i].Receipt}");
                var pushText = _localization.Get("StationPush." + stationTimes[i].StationName, "1");
                // A text of "Exception" is taken as no localized line for this station, and the
                // push falls back to the recipe name plus the shared "StationPush.Other" line.
                if (pushText != "Exception")
                {
                    _pushController.CancelPush(id);
                    _pushController.SendPush(id,
                        _localization.Get("Station.Manufacture", stationTimes[i].StationName),
                        pushText,
                        stationTimes[i].Time);
                    // The id advances only when a push is sent, so skipped stations leave no gaps
                    // between ids.
                    id++;
                }
                else
                {
                    var receipt = stationTimes[i].Receipt;
                    if (!string.IsNullOrEmpty(receipt))
                    {
                        var pushName = _localization.Get(receipt, "Name");

                        if (pushName != "Exception")
                        {
                            _pushController.CancelPush(id);
                            _pushController.SendPush(id,
                                _localization.Get("Station.Manufacture", stationTimes[i].StationName),
                                pushName + " - " + _localization.Get("StationPush.Other", "1"),
                                stationTimes[i].Time);
                            id++;
                        }
                    }
                }
            }
        }

        private void CreateStudyPush()
        {
            var study = _craftStudied.GetStudyTimer();

            if (study == null) return;
            
            _pushController.CancelPush(STUDY_PUSH_ID);
            Debug.Log($"[Raft] push study name = {_localization.Get(study.Receipt, "Name")}");
            Debug.Log($"[Raft] push study time = {study.Time}");
            _pushController.SendPush(STUDY_PUSH_ID,
                _localization.Get("Craft", "StudyInProgress"),
                _localization.Get(study.Receipt, "Name") + " - " + _localization.Get("StudyPush", "1"), study.Time);
        }

        private void CreateRadarPush(long time)
        {
            Debug.Log($"[Raft] push radar time = {time}");
            Debug.Log($"[Raft] push radar string = {_localization.Get("Map", "Name")}, {_localization.Get("MapResearchPush", "1")}");
            _pushController.CancelPush(RADAR_PUSH_ID);
            _pushController.SendPush(RADAR_PUSH_ID, _localization.Get("Map", "Name"), _localization.Get("MapResearchPush", "1"), time);
        }

        private void CreateJourneyPush()
        {
            var remianingTime = _journeyManager.GetTripRemainingTime();
            
            if (remianingTime <= 0) return;
            
            Debug.Log($"[Raft] push journey time = {remianingTime}");
            
            _pushController.CancelPush(JOURNEY_PUSH_ID);
            _pushController.SendPush(JOURNEY_PUSH_ID, _localization.Get("MapWindow", "SwimAnchorWindow"), _localization.Get("TripFinishPush", "1"), remianingTime);
        }
        
        private void CreateFreeCoinsPush()
        {
            // Round i schedules id 114 + 2i at 12:00 and id 115 + 2i at 20:00, i + 1 days from
            // today; i = 0 gives ids 114 and 115 tomorrow, and i = 4 gives 122 and 123.
            for (int i = 0; i < 5; i++)
            {
                _pushController.CancelPush(FREE_COINS_PUSH_ID + i * 2);
                _pushController.SendPush(FREE_COINS_PUSH_ID + i * 2, Application.productName, _localization.Get("LocalPush", "FreeCoins"), GetTime(i,12));
                _pushController.CancelPush(FREE_COINS_PUSH_ID + i * 2 + 1);
                _pushController.SendPush(FREE_COINS_PUSH_ID + i * 2 + 1, Application.productName, _localization.Get("LocalPush", "FreeCoins"), GetTime(i,20));
            }
        }

        /// <summary>
        /// Returns whole seconds from now until the given hour, day + 1 days after the start of
        /// today, in local time; at 18:30, GetTime(0, 12) is 17.5 hours, which is 63000.
        /// </summary>
        private long GetTime(int day, int hour)
        {
            var today = DateTime.Today;

            var offset = (today.AddDays(day + 1).AddHours(hour).AddMinutes(0)).Ticks - DateTime.Now.Ticks ;
            offset = (offset / TimeSpan.TicksPerSecond);

            return offset;
        }

        /// <summary>
        /// Receipt is not set by the constructor; CreateStationsPush falls back to it only when it
        /// is non-empty, and passes Time on unchanged as the push delay.
        /// </summary>
        public class StationWithTime
        {
            public string StationName;
            public long Time;
            public string Receipt;

            public StationWithTime(string stationName, long time)
            {
                StationName = stationName;
                Time = time;
            }
        }
    }
}

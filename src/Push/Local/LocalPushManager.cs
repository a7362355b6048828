/*
 * Schedules pushes with localized texts through LocalPushController, using Settings for an hour
 * window and for the number of text variants. Texts come from section "LocalPush", keyed by the
 * index as a string, so index 3 reads key "3". The daily push and the in-hour push are sent only
 * when the current hour lies in the window.
 */
using System;
using Acme.Localization.Controllers;
using UnityEngine;

namespace Push.Local
{
    public class LocalPushManager
    {
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// MinHour and MaxHour are compared with DateTime.Hour, so they run from 0 to 23, and
            /// both ends are inclusive.
            /// </summary>
            [Header("Прайм-тайм")]
            [SerializeField] public int MaxHour;
            [SerializeField] public int MinHour;
            
            /// <summary>
            /// PushCount is the exclusive upper bound of the random text index; 5 gives indexes 0
            /// to 4.
            /// </summary>
            [Header("Количество случайных пушей")]
            [SerializeField] public int PushCount;
            
            [Header("Индекс пуша для путешествия на остров")]
            [SerializeField] public int JourneyPushIndex;
        }
        
        private readonly LocalPushController _controller;
        private readonly LocalizationManager _localizationManager;
        private readonly Settings _settings;

        public LocalPushManager(Settings settings, LocalPushController controller, LocalizationManager localizationManager)
        {
            _controller = controller;
            _localizationManager = localizationManager;
            _settings = settings;
        }

        public void CreatePushByIndex(int id, int pushIndex, long delay)
        {
            _controller.CancelPush(id);
            _controller.SendPush(id, Application.productName,
                _localizationManager.Get("LocalPush", pushIndex.ToString()), delay);
        }

        public void CreateRandomPush(int id, long delay)
        {
            var random = new System.Random();
            // Random.Next with 0 returns 0; a negative PushCount throws.
            var pushIndex = random.Next(_settings.PushCount);
            
            CreatePushByIndex(id, pushIndex, delay);
        }

        public void CreateRandomPushInHour(LocalPushIDs id, int hour)
        {
            // The window is checked against the current hour, not the scheduled one.
            if (CheckPrimeTimeInHour())
            {
                var random = new System.Random();
                var pushIndex = random.Next(_settings.PushCount);
                
                _controller.SendPushInHour(id, Application.productName,
                    _localizationManager.Get("LocalPush", pushIndex.ToString()), hour);
            }
        }

        public void SendPushOnceDay()
        {
            if (!CheckPrimeTimeInHour())
            {
                return;
            }
            var random = new System.Random();
            var pushIndex = random.Next(_settings.PushCount);
            Debug.Log($"[Raft] create push {pushIndex}");
            // 86400 is one day in seconds, the same unit that StationPushListener's GetTime
            // produces; id 500 lies outside CancelAllPush's 100 to 125 range.
            CreatePushByIndex(500, pushIndex, 24 * 60 * 60);
        }

        public void CancelPush(LocalPushIDs id)
        {
            _controller.CancelPush(id);
        }
        
        public void CancelPush(int id)
        {
            _controller.CancelPush(id);
        }

        public void CancelAllPush()
        {
            _controller.CancelAllPush();
        }

        private bool CheckPrimeTime(long delay)
        {
            var delTime = DateTime.Now.AddMinutes(delay);
            
            return delTime.Hour <= _settings.MaxHour & delTime.Hour >= _settings.MinHour;
        }
        
        private bool CheckPrimeTimeInHour()
        {
            var now = DateTime.Now;
            
            // Example: MinHour 10 and MaxHour 22 pass at 22:59 and fail at 23:00; a MinHour above
            // MaxHour passes no hour.
            return now.Hour <= _settings.MaxHour & now.Hour >= _settings.MinHour;
        }
    }
}

/*
 * Holds one ILocalPush provider and exposes the same scheduling and cancelling calls, so
 * StationPushListener and LocalPushManager reach the native side through it.
 */
using UnityEngine;

namespace Push.Local
{
    /// <summary>
    /// Passes every scheduling and cancelling call on to the platform's provider.
    /// </summary>
    public class LocalPushController
    {
        private readonly ILocalPush _provider;

        public LocalPushController()
        {
            // The provider is built here with no platform check, so every platform gets the
            // Android provider; changing this line changes it for all callers.
            _provider = new LocalPushAndroidProvider();
        }

        public void SendPush(LocalPushIDs id, string title, string message, long delay)
        {
            _provider.SendPush(id, title, message, delay);
        }

        /// <summary>
        /// The int overloads let callers use ids outside LocalPushIDs, such as the station ids from
        /// 100 and the daily id 500.
        /// </summary>
        public void SendPush(int id, string title, string message, long delay)
        {
            _provider.SendPush(id, title, message, delay);
        }

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
        {
            _provider.SendRepeatPush(id, title, message, startDelay, repeatDelay);
        }

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
        {
            _provider.SendPushInHour(id, title, message, hour);
        }

        public void CancelPush(LocalPushIDs id)
        {
            _provider.CancelPush(id);
        }

        public void CancelPush(int id)
        {
            _provider.CancelPush(id);
        }

        public void CancelAllPush()
        {
            _provider.CancelAllPush();
        }
    }
}

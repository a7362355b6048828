using UnityEngine;

namespace Push.Local
{
    /// <summary>
    /// Every public method here has an empty body, so scheduling and cancelling through this class
    /// have no effect; _provider is created but never called.
    /// </summary>
    public class LocalPushController
    {
        private readonly ILocalPush _provider;

        public LocalPushController()
        {
            _provider = new LocalPushAndroidProvider();
        }

        public void SendPush(LocalPushIDs id, string title, string message, long delay)
        {
        }

        public void SendPush(int id, string title, string message, long delay)
        {
        }

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
        {
        }

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
        {
        }

        public void CancelPush(LocalPushIDs id)
        {
        }

        public void CancelPush(int id)
        {
        }

        public void CancelAllPush()
        {
        }
    }
}

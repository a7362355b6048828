/*
 * Forwards each push call to a native bridge as a named method. The id goes first as an int, then
 * the delay, the hour or both delays, then title and message; the bridge is built here as an
 * EditorBridge.
 */
using Extentons.Bridge;
using Extentons.NativeBridge;
using UnityEngine;

namespace Push.Local
{
    public class LocalPushAndroidProvider : ILocalPush
    {
        private const int ID_COUNT = 25;
        
        private readonly INativeBridge _bridge;

        public LocalPushAndroidProvider()
        {
            _bridge = new EditorBridge();
        }

        public void SendPush(LocalPushIDs id, string title, string message, long delay)
        {
            _bridge.Invoke("StartPush", (int)id, delay, title, message);
        }

        public void SendPush(int id, string title, string message, long delay)
        {
            _bridge.Invoke("StartPush", id, delay, title, message);
        }

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
        {
            _bridge.Invoke("StartRepeatPush", (int)id, startDelay, repeatDelay, title, message);
        }

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
        {
            _bridge.Invoke("StartPushInTime", (int)id, hour, title, message);
        }

        public void CancelPush(LocalPushIDs id)
        {
            _bridge.Invoke("StopPush", (int)id);
        }
        
        public void CancelPush(int id)
        {
            _bridge.Invoke("StopPush", id);
        }

        public void CancelAllPush()
        {
            // Stops ids 100 to 125 inclusive in 26 calls, covering every id StationPushListener
            // uses; id 500 from LocalPushManager lies outside this range.
            for (int i = 100; i <= 125; i++)
            {
                _bridge.Invoke("StopPush", i);
            }
        }
    }
}

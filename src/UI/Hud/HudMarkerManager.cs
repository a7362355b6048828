/*
 * HUD panel for world markers. The constructor subscribes to ListenMarker and UnlistenMarker,
 * passing each listened marker to the view's Add and each unlistened one to its Remove. Markers
 * therefore reach the view whether or not the panel is attached. Its Listen and Unlisten do
 * nothing, and Attach and Detach only forward to the view.
 */
using Markers.Models;
using Markers.Signals;
using Survival;
using Survival.Windows;
using UnityEngine;

namespace UI.Hud
{
    /// <summary>
    /// HUD panel of the world markers: every marker the game listens to is shown until it is
    /// unlistened.
    /// </summary>
    public class HudMarkerManager : IHud
    {
        private readonly UIHudMarkerView _view;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;

        public HudMarkerManager(UIHudMarkerView view, ListenMarker listenMarker, UnlistenMarker unlistenMarker)
        {
            _view = view;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _listenMarker.Listen(OnListen);
            _unlistenMarker.Listen(OnUnlisten);
        }

        public string Uid => "Markers";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void OnListen(Marker marker)
        {
            _view.Add(marker);
        }

        private void OnUnlisten(Marker marker)
        {
            _view.Remove(marker);
        }
    }
}

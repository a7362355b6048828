/*
 * Drives the speed-up popup. Open stores the caller's Data and fills the view with the video
 * label, the dublon cost and a localized description. It shows the video button only when enough
 * time remains. The two buttons run the callbacks carried in Data, and closing fires OnBack.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class SpeedUpPopupManager : AbstractWindowManager, IOpen<SpeedUpPopupManager.Data>, IPopUp {
        /// <summary>
        /// Values and actions supplied by the caller. The popup only relays button presses to
        /// OnVideo and OnDublons.
        /// </summary>
        public class Data {
            public Action OnVideo;
            public Action OnDublons;

            public int DublonsCost;
            public string VideoSpeedUp;
            public int RemainingTime;
        }
        
        private readonly SpeedUpPopup _view;
        private readonly OnBack _onBack;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly LocalizationManager _localization;

        private Data _data;
                
        /// <summary>
        /// The video button is offered only while at least this many seconds remain.
        /// </summary>
        private const int MIN_SECONDS_FOR_VIDEO_BUTTON = 20;

        public SpeedUpPopupManager(SpeedUpPopup view, UpdateInterfaceTree updateTree, LocalizationManager localization, OnBack onBack) 
            : base(view) {
            _view = view;
            _onBack = onBack;
            _updateTree = updateTree;
            _localization = localization;
        }

        public override void Listen() => _view.Listen(OnVideo, OnDublons, OnClose);
        
        public void Open(Data data) {
            _data = data;

            var description = _localization.Get("Popups.SpeedUp", "Description2");

            _view.Set(data.VideoSpeedUp, data.DublonsCost, description);
            // For example, a RemainingTime of 19 hides the video button and 20 shows it.
            _view.ShowVideoButton(data.RemainingTime >= MIN_SECONDS_FOR_VIDEO_BUTTON);
        }
        
        /// <summary>
        /// These use the Data from the latest Open, so Open must run before any button press.
        /// </summary>
        private void OnVideo() => _data.OnVideo();
        private void OnDublons() => _data.OnDublons();

        private void OnClose() => _onBack.Fire();
    }
}

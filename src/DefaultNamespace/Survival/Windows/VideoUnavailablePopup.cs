using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace DefaultNamespace.Survival.Windows
{
    /// <summary>
    /// Popup telling that no video is available now; OK and close both close it.
    /// </summary>
    public class VideoUnavailablePopup : AbstractWindowManager, IPopUp
    {
        private readonly UIInfoWindowNoAdv _view;
        private readonly OnBack _onBack;

        public VideoUnavailablePopup(UIInfoWindowNoAdv view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}

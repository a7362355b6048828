/*
 * Popup offering dublons for a video. Open stores the purchase data and shows "+<Value>" followed
 * by the localized Dublon name. Listen binds the view's close and video buttons, and both buttons
 * fire OnBack. The video button then also runs the data's OnYes callback, so the reward itself
 * comes from whoever opened the popup.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Windows.Popup.OfferPopup;

namespace Survival.Windows.Popup.VideoPopup
{
    /// <summary>
    /// Dublon chest popup: watching a video opens the chest and gives the shown amount.
    /// </summary>
    public class VideoForDublonsManager : AbstractWindowManager, IOpen<ItemsPurchasePopupManager.Data>, IPopUp
    {
        private readonly UIDublonChestOpenView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        /// <summary>
        /// Only Open sets this, and OnVideo reads it, so Open has to run before the video button is
        /// pressed.
        /// </summary>
        private ItemsPurchasePopupManager.Data _data;

        public VideoForDublonsManager(UIDublonChestOpenView view, OnBack onBack, LocalizationManager localization)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(ItemsPurchasePopupManager.Data data)
        {
            _data = data;
            _view.SetText($"+{data.Value} {_localization.Get("Dublon", "Name")}");
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnVideo);
        }

        private void OnVideo()
        {
            _onBack.Fire();
            _data.OnYes();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}

using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Asks whether to extend a storage ("Chest", "Backpack") that has the given cells; yes runs
    /// the extend actions, both answers close it.
    /// </summary>
    public class ExtendStoragePopupManager : AbstractWindowManager, IOpen<ExtendStoragePopupManager.Data>, IPopUp
    {
        public class Data
        {
            public Action[] Actions;
            public IStorage Storage;
            public string Type;
        }

        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        private Data _data;

        public ExtendStoragePopupManager(YesNoPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(Data data)
        {
            _data = data;
            var description = string.Format(_localization.Get("Popups.ExtendStorage", data.Type),
                data.Storage.Cells.Length);
            _view.Refresh(description, _localization.Get("Popups.ExtendStorage", "Header"));
            _view.SetGrayButtons(false);
            _view.SetNoGreen(false);
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        /// <summary>
        /// The storage is extended before the popup closes, so the panel it uncovers reads the new size.
        /// </summary>
        private void OnYes()
        {
            foreach (var action in _data.Actions)
            {
                action();
            }
            _onBack.Fire();
        }

        private void OnNo()
        {
            _onBack.Fire();
        }
    }
}

/*
 * Shows the backpack extension offer: the cost of the next size step, or a full state when the
 * backpack is at its maximum. The player can pay in coins or, after a yes/no confirmation, watch
 * an ad. The caller passes callbacks through Open: the first runs after a successful extension,
 * and an optional second runs on any other way out. The resize is done directly on the storage
 * when the active scene has build index 1, and through the inventory-next signal otherwise.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Drag;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Windows
{
    public class NotEnoughSpacePopupManager : AbstractWindowManager, IOpen<Action[]>, IPopUp
    {
        private readonly UINotEnoughSpacePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly IStorage _inventory;
        private readonly ExtendableBackpackSettings _settings;
        private readonly InventoryNext _inventoryNext;
        private readonly DublonSignals _dublonSignals;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertiseShow;

        /// <summary>
        /// Filled by RefreshNext from the settings; when the backpack is at its maximum they keep
        /// the values from an earlier show.
        /// </summary>
        private int _nextCost, _nextSize;
        private Action _onExtend;
        private Action _onNotExtend;

        public NotEnoughSpacePopupManager(UINotEnoughSpacePopup view, OnBack onBack, [Inject(Id = "Backpack")]
            IStorage inventory, ExtendableBackpackSettings settings, InventoryNext inventoryNext,
            LocalizationManager localization, Transitions transitions, AdvertiseShow advertiseShow,
            DublonSignals dublonSignals) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _inventory = inventory;
            _settings = settings;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
            _transitions = transitions;
            _advertiseShow = advertiseShow;
        }

        public override void Listen()
        {
            // OnClose is bound to three of the five controls.
            _view.Listen(OnClose, OnClose, OnExtend, OnClose, OnBuyVideo);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public override void Show()
        {
            string description;
            // Runs before base.Show so the view already has its text and cost when it appears.
            RefreshNext(out description);
            _view.Refresh(description, _nextCost);
            base.Show();
        }

        private void OnClose()
        {
            // Every path out of the popup but a successful extend runs the "not extended" callback.
            _onNotExtend();
            _onBack.Fire();
        }

        private void OnBuyVideo()
        {
            // The ad is offered only through the yes/no popup with uid "CellVideo"; the video
            // starts only after yes.
            var data = new YesNoPopupManager.Data
            {
                OnYes = OnYes,
                Uid = "CellVideo"
            };
            _transitions.YesNoPopup.Fire(data);
        }

        private void OnYes()
        {
            _advertiseShow.ShowVideo("backpack_extension", OnVideoSucces);
        }

        private void OnVideoSucces(Result result)
        {
            // A failed or skipped video leaves the popup open and runs neither callback.
            if (result == Result.Success)
            {
                OnEnoughDublons();
            }
        }

        private void OnExtend()
        {
            // No failure callback is given to the coin signal.
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, "backpack_extension");
        }

        private void OnEnoughDublons()
        {
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                ((Containers.Models.Storage) _inventory).Resize(_nextSize);
            }
            else
            {
                _inventoryNext.Fire();
            }

            // The caller's extend callback runs before the close, and the "not extended" one
            // does not run.
            _onExtend();
            _onBack.Fire();
        }

        public void Open(Action[] values)
        {
            _onExtend = values[0];
            // values[0] is required; a missing or null second entry becomes a no-op, so OnClose
            // can call it without a check.
            if (values.Length < 2 || values[1] == null)
            {
                _onNotExtend = () => { };
                return;
            }

            _onNotExtend = values[1];
        }

        private void RefreshNext(out string description)
        {
            // At the maximum size the full state and generic text are shown, and the next size and
            // cost are not recomputed.
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                description = _localization.Get("Popups.NotEnoughSpace.Description");
                return;
            }

            _view.InventoryFull(false);
            description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
            description = string.Format(description, 5);
            // Given the current cell count, the settings return the size and cost of the next
            // step.
            _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
        }

        public class Transitions
        {
            public OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;

            public Transitions(WindowsController window)
            {
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}

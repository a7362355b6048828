/*
 * Attaches the chest view, binds it to a storage of the current station, and routes clicks and
 * drags to the shared SelectionManager. Attach must come before Listen, because Listen registers
 * the storage chosen in Attach; Unlisten undoes the registration. Buying with coins uses the
 * delayed subtract signal, whose OnEnoughDublons path opens the extend-storage popup with a resize
 * action. The ad route asks for confirmation and then resizes and redraws directly. RefreshNext
 * works out the next size and cost from the "Chest" settings.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Controllers;
using Survival.Drag;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Chest panel that can enlarge the station's input storage (or the output of a station without
    /// input) with coins or an ad.
    /// </summary>
    public class ChestManagerExtendable : IBackpack, IPanel
    {
        private readonly UIChestPanelExtendable _view;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly StationManager _stationManager;
        private readonly ExtendableBackpackSettings _settings;
        private readonly Transitions _transitions;
        private readonly DublonSignals _dublonSignals;
        private readonly ContainersFactory _containersFactory;
        private readonly AdvertiseShow _advertiseShow;
        
        /// <summary>
        /// Set in Attach, so it changes each time the panel is attached to another station.
        /// </summary>
        private IStorage _storage;
        /// <summary>
        /// Next step values set by RefreshNext; they are not updated once the storage is at its
        /// maximum.
        /// </summary>
        private int _nextSize;
        private int _nextCost;

        public ChestManagerExtendable(UIChestPanelExtendable view, UIDragItem dragItem, StationManager stationManager,
            ExtendableBackpackSettings settings, Transitions transitions,
            DublonSignals dublonSignals, ContainersFactory containersFactory, AdvertiseShow advertiseShow, SelectionManager selection)
        {
            _view = view;
            _selection = selection;
            _dragItem = dragItem;
            _stationManager = stationManager;
            _settings = settings;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _containersFactory = containersFactory;
            _advertiseShow = advertiseShow;
        }

        public string Uid => "ChestExtendable";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // The storage is read at attach time, so it follows the current station; a station with
            // no input (a net, a rain catcher) shows its output.
            _storage = _stationManager.Current.StorageInput.Cells.Length > 0
                ? _stationManager.Current.StorageInput
                : _stationManager.Current.StorageOutput;
            _view.SetInventory(_storage);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The storage is registered before the selection and view refresh, so the first redraw
            // already covers it.
            _selection.Register(new[] {_storage});
            _selection.Listen(Refresh);
            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, OnBuyVideo, _dragItem);
            _selection.Refresh();
            RefreshNext();
            Refresh();
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(new[] {_storage});
            _view.Unlisten();
        }

        private void OnInventoryClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        private void OnBuy()
        {
            // OnEnoughDublons and Next are handed to the delayed signal; which of them runs, and
            // when, is up to that signal.
            _dublonSignals.DublonDelayedSubtract.Fire(_nextCost, OnEnoughDublons, Next, "chest_extension");
        }

        private void OnBuyVideo()
        {
            var data = new YesNoPopupManager.Data
            {
                OnYes = OnYes,
                Uid = "CellVideo"
            };
            _transitions.YesNoPopup.Fire(data);
        }

        private void OnYes()
        {
            _advertiseShow.ShowVideo("chest_extension", OnVideoSucces);
        }

        private void OnVideoSucces(Result result)
        {
            if (result == Result.Success)
            {
                NextWithRefresh();
            }
        }

        /// <summary>
        /// The received action is forwarded as the popup's only action, together with the storage
        /// and the type "Chest".
        /// </summary>
        private void OnEnoughDublons(Action onNext)
        {
            var data = new ExtendStoragePopupManager.Data
            {
                Actions = new Action[] {onNext},
                Storage = _storage,
                Type = "Chest"
            };

            _transitions.NotEnoughSpace.Fire(data);
        }

        private void Next()
        {
            _containersFactory.ResizeStorage(_storage.Uid, _nextSize);
            // Rebinding the view makes the added cells appear.
            _view.SetInventory(_storage);
        }

        /// <summary>
        /// Next alone, as used on the coin route, neither recomputes the next step nor redraws;
        /// this wrapper does both for the ad route.
        /// </summary>
        private void NextWithRefresh()
        {
            Next();
            RefreshNext();
            Refresh();
        }

        private void Refresh()
        {
            _view.Refresh();
        }

        private void RefreshNext()
        {
            // At the maximum size both buttons are hidden and the cost view is not refreshed.
            if (_storage.Cells.Length >= _settings.MaxSize("Chest"))
            {
                _view.SetButtonVisible(false, false);
                return;
            }

            _settings.Next("Chest", _storage.Cells.Length, out _nextSize, out _nextCost);

            // A negative next cost switches the view to its second button state, (false, true); a
            // cost of 0 or more shows the first.
            if (_nextCost < 0)
            {
                _view.SetButtonVisible(false, true);
            }
            else
            {
                _view.SetButtonVisible(true, false);
            }

            _view.Refresh(_nextCost, _storage);
        }

        public class Transitions
        {
            public readonly OpenSignal<ExtendStoragePopupManager, ExtendStoragePopupManager.Data> NotEnoughSpace;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;

            public Transitions(WindowsController window)
            {
                NotEnoughSpace = window.Window<ExtendStoragePopupManager, ExtendStoragePopupManager.Data>();
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}

/*
 * Runs the main box window for a Container passed in through Open, and shows the container's drop
 * cells as prizes that the player opens one by one. Each step is priced by the "MainBox" cost
 * table and is paid with coins, with an ad, or is free. Show rebuilds the prize list only when
 * needed, so progress on a partly opened container survives closing and reopening the window. An
 * opening rolls a prize and gives it through the add-items signal; once space is confirmed, it
 * nulls that cell in the container, advances the step and opens the prize popup. Open must be
 * called before Show.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using Boxes;
using Construct;
using Containers.Models;
using DefaultNamespace;
using DropContainers.Models;
using Dublons.Signals;
using Installers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Survival.Windows
{
    /// <summary>
    /// Handlers are wired in Show through ListenWindow rather than in Listen, which is empty.
    /// </summary>
    public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
    {
        private readonly UIMainBoxOpenView _view;
        private readonly AdvertiseShow _advertise;
        private readonly Transitions _transitions;
        private readonly DublonSignals _dublonSignals;
        private readonly BoxSetting _setting;
        private readonly AddItemGroup _addItems;
        private readonly DestroyDropContainer _destroyDropContainer;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly StatisticsInc _statisticsInc;
        private readonly InventoryObserver _inventoryObserver;
        /// <summary>
        /// Number of cells opened so far, and also the index into _setting.Costs for the next
        /// opening.
        /// </summary>
        private int _stepOpenPrize = 0;
        /// <summary>
        /// Prizes still closed, in cell order; the view's prize list is filled in the same order.
        /// </summary>
        private List<PrizeItem> _prizeItems;
        private Container _container;
        /// <summary>
        /// The container _prizeItems was built for, compared by reference to detect that a
        /// different container was opened.
        /// </summary>
        private Container _prizesContainer;
        /// <summary>
        /// Guards against attaching the view handlers twice; UnlistenWindow clears it.
        /// </summary>
        private bool _isListen;

        public MainBoxOpenManager(UIMainBoxOpenView view, AdvertiseShow advertise, Transitions transitions,
            DublonSignals dublonSignals, BoxSettings settings, AddItemGroup addItems,
            DestroyDropContainer destroyDropContainer, RemoveDropContainer removeDropContainer,
            StatisticsInc statisticsInc, InventoryObserver inventoryObserver) : base(view)
        {
            _view = view;
            _advertise = advertise;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _addItems = addItems;
            _destroyDropContainer = destroyDropContainer;
            _removeDropContainer = removeDropContainer;
            _statisticsInc = statisticsInc;
            _inventoryObserver = inventoryObserver;
            _setting = settings.Get("MainBox");
        }

        public override void Show()
        {
            base.Show();
            CreateWindow();
            ListenWindow();
        }

        public override void Listen()
        {
        }

        private void ShowButtons()
        {
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _view.ShowOpenButton(false);
                return;
            }

            // The first argument is false only for a cost of 0, which OnOpenClick treats as an ad
            // step; for example, a cost of 50 shows a coin button with 50.
            _view.SetCoinsButton(_setting.Costs[_stepOpenPrize] != 0, _setting.Costs[_stepOpenPrize]);
            _view.ShowOpenButton(true);
        }

        private void CreateWindow()
        {
            // Prizes are rebuilt for a first show, another container or a container whose cells
            // are all still filled; the container shown last keeps its progress.
            if (_prizeItems == null || _prizesContainer != _container || IsNewContainer())
            {
                _prizesContainer = _container;
                _stepOpenPrize = 0;
                _prizeItems = new List<PrizeItem>();
                _view.ClearPrizes();

                // Assumes ItemsToDrop has at least as many cells as there are cost steps; each
                // opened (null) cell is a step already taken.
                for (int i = 0; i < _setting.Costs.Length; i++)
                {
                    if (_container.ItemsToDrop.Cells[i] == null)
                    {
                        _stepOpenPrize++;
                        continue;
                    }
                    _prizeItems.Add(CreateItem(i));
                }

                ShowButtons();
            }
        }

        private bool IsNewContainer()
        {
            foreach (var cell in _container.ItemsToDrop.Cells)
            {
                // Returns true only when no cell has been opened, which includes an empty cell
                // array.
                if (cell == null) return false;
            }

            return true;
        }

        private PrizeItem CreateItem(int index)
        {
            var item = _container.ItemsToDrop.Cells[index].Thing;
            var count = _container.ItemsToDrop.Cells[index].Quantity;
            _view.AddPrizeForShow(item, count);
            return new PrizeItem(item, count);
        }

        private void OnClose()
        {
            // The drop container is removed and destroyed only once every step is taken; otherwise
            // it stays for a later visit.
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _removeDropContainer.Fire();
                _destroyDropContainer.Fire();
            }

            _transitions.Back.Fire();
        }

        public void ListenWindow()
        {
            if (_isListen)
            {
                return;
            }

            _view.ListenWindow(OnClose, OnOpenClick);
            ShowButtons();
            _isListen = true;
        }

        public void UnlistenWindow()
        {
            if (!_isListen)
            {
                return;
            }
            
            _view.UnlistenWindow();
            _isListen = false;
        }

        private void OnOpenClick()
        {
            // Requires room for one item before anything is charged or shown; without it the click
            // does nothing.
            if (!_inventoryObserver.BackpackEnoughSpaceCountIs(1))
            {
                return;
            }
            
            // Cost codes: 0 plays an ad, -1 opens for free, and any other value is charged in
            // coins.
            if (_setting.Costs[_stepOpenPrize] == 0)
            {
                _advertise.ShowVideo("box", OnOpen);
            }
            else if (_setting.Costs[_stepOpenPrize] == -1)
            {
                OnOpen(Result.Success);
            }
            else
            {
                _dublonSignals.DublonSubtract.Fire(_setting.Costs[_stepOpenPrize], () => OnOpen(Result.Success), null,
                    "open_mainbox");
                // This runs right after the coin signal fires, before the step advances, so the
                // buttons still show the current step.
                ShowButtons();
            }
        }

        private void OnOpen(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }

            ShowButtons();

            // Counted only when no cell of this container has been opened yet; for example, a Uid
            // of "x" increments "player.loot.x".
            if (_stepOpenPrize == 0)
            {
                _statisticsInc.Fire("player.loot." + _container.Uid);
            }

            var index = GetIndexPrize();
            var itemForGive = _prizeItems[index];
            var cell = new Cell();
            cell.Put(itemForGive.Item, itemForGive.Count);
            var data = new InventoryObserver.Data
            {
                Cells = new[] {cell},
                OnSpaceEnough = () => OnSpaceEnough(itemForGive, index),
                Placement = "MainBox"
            };
            _addItems.Fire(data);
        }

        private void OnSpaceEnough(PrizeItem itemForGive, int index)
        {
            _stepOpenPrize++;
            _prizeItems.Remove(itemForGive);
            // Nulls the prize's own cell (the rolled index points into the shrinking prize list);
            // this marks the container as partly opened for IsNewContainer.
            var cells = _container.ItemsToDrop.Cells;
            // Cells are matched by item and quantity, so for two identical prizes the first
            // matching cell is cleared.
            cells[Array.FindIndex(cells, c => c != null && c.Thing == itemForGive.Item && c.Quantity == itemForGive.Count)] = null;
            // Valid because the view's list and _prizeItems lose the same entry at the same
            // position.
            _view.RemovePrize(index);

            if (_stepOpenPrize < _setting.Costs.Length)
            {
                // The popup shows the new step count as its reopen number; its close action fires
                // Back in addition to the popup's own back.
                var prize = new MainBoxPrizeOpenManager.PrizeForMainBox(_stepOpenPrize, itemForGive.Item,
                    itemForGive.Count, () => _transitions.Back.Fire());
                _transitions.OpenPrize.Fire(prize);
            }
            else
            {
                _view.ShowOpenButton(false);
            }

            ShowButtons();
        }

        private int GetIndexPrize()
        {
            var index = Random.Range(0, _prizeItems.Count);
            // Only on the second opening (one prize already taken), a roll from 0 to 99 below
            // ProbalityMainPrize picks the last remaining prize; a value of 30 gives a 30% chance.
            if (_stepOpenPrize == 1 && Random.Range(0, 100) < _container.ProbalityMainPrize)
            {
                index = _prizeItems.Count - 1;
            }

            return index;
        }

        public void Open(Container value)
        {
            // Only stores the container; the prize list is built from it in the next Show.
            _container = value;
        }

        public class Transitions
        {
            public readonly OnBack Back;
            public readonly OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> OpenPrize;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
                OpenPrize = window.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            }
        }

        /// <summary>
        /// Snapshot of one cell's thing and quantity, removed from _prizeItems by reference.
        /// </summary>
        private class PrizeItem
        {
            public Item Item;
            public int Count;

            public PrizeItem(Item item, int count)
            {
                Item = item;
                Count = count;
            }
        }
    }
}

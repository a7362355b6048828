/*
 * Runs the lottery box window, which offers prizes built from the "LotteryBox" drop container.
 * Each paid or ad-funded opening hands out one random prize from that list and moves on to the
 * next cost step. While the view is active, Step redraws every half second and shows a countdown,
 * the next cost or a close state. The countdown lives in the current station's saved entries
 * through the nested Data class. Closing the window when no countdown is running rebuilds the
 * prize list and starts a new countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Advertising.Enums;
using Boxes;
using Construct;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Spreadsheets.Stepables;
using Things.Models;
using UnityEngine;
using Item = Things.Models.Item;
using Random = UnityEngine.Random;

namespace Survival.Windows
{
    /// <summary>
    /// IStepable lets Step be called repeatedly; IsPaused stops those calls while the view is not
    /// active and enabled.
    /// </summary>
    public class LotteryBoxWindowManager : AbstractWindowManager, IStepable
    {
        private readonly UILotteryBoxWindow _view;
        private readonly Transitions _transitions;
        private readonly StationManager _stationManager;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly AddItemGroup _addItems;
        private readonly DublonSignals _dublonSignals;
        private readonly AdvertiseShow _advertiseShow;
        private readonly DropContainers.Models.DropContainerModel _currentContainer;
        private readonly BoxSetting _currentSetting;

        private string _availableThrough;
        /// <summary>
        /// Created on the first Listen from the station that is current at that moment, and reused
        /// on every later Listen.
        /// </summary>
        private Data _data;
        /// <summary>
        /// Time.time at which Step next redraws; for example, a Listen at 10.0 with a 0.5 period
        /// gives redraws at 10.5, 11.0 and so on.
        /// </summary>
        private float _nextTimeUpdate;
        private float _updatePeriod = 0.5f;
        /// <summary>
        /// Index into _currentSetting.Costs for the next opening; it counts prizes handed out since
        /// the window last closed.
        /// </summary>
        private int _currentReward;
        /// <summary>
        /// Prizes still on offer; a prize is removed once handed out, so rolled indices always
        /// refer to this shrinking list.
        /// </summary>
        private List<MainBoxPrizeOpenManager.PrizeForMainBox> _currentPrizes;


        public LotteryBoxWindowManager(UILotteryBoxWindow view, Transitions transitions,
            StationManager stationManager, LocalizationManager localization, BoxSettings boxSettings,
            Items items, AddItemGroup addItems, DublonSignals dublonSignals, AdvertiseShow advertiseShow,
            Survival.Models.DropContainers containers) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _stationManager = stationManager;
            _localization = localization;
            _items = items;
            _addItems = addItems;
            _dublonSignals = dublonSignals;
            _advertiseShow = advertiseShow;
            // Both the container and the cost settings are looked up once, here, by the fixed
            // "LotteryBox" key.
            _currentContainer = containers.Get("LotteryBox");
            _currentSetting = boxSettings.Get("LotteryBox");
        }

        public bool IsPaused { get { return !_view.isActiveAndEnabled; } }

        public void Step()
        {
            if (_nextTimeUpdate <= Time.time)
            {
                Refresh();
                _nextTimeUpdate = Time.time + _updatePeriod;
            }
        }

        public override void Listen()
        {
            // The close and open handlers are each passed twice; which controls they bind to is
            // decided by the view.
            _view.Listen(OnClose, OnClose, OnOpen, OnOpenVideo, OnOpen);
            
            _data = _data ?? new Data(_stationManager.Current);

            _nextTimeUpdate = Time.time + _updatePeriod;
            // The list is kept across openings of the window, so prizes taken earlier stay gone
            // until OnClose rebuilds it.
            _currentPrizes = _currentPrizes ?? GetPrizes();
            Refresh();
            RefreshPrizes();
        }

        private void OnClose()
        {
            // With no countdown running (never started or expired), closing starts a new cycle
            // with a full prize list and a timestamp of now; while a countdown runs, the list is
            // kept.
            if (!_data.IsTimer())
            {
                _currentPrizes = GetPrizes();
                _data.Start();
            }

            _currentReward = 0;
            _transitions.OnBack.Fire();
        }

        private void OnOpen()
        {
            var cost = _currentSetting.Costs[_currentReward];
            // A negative configured cost is clamped to 0 before it reaches the coin-subtract
            // signal, which is given OnDublonsEnough as its success callback.
            if (cost < 0) cost = 0;
            _dublonSignals.DublonSubtract.Fire(cost, OnDublonsEnough, null, "LotteryBox");
        }

        private void OnDublonsEnough()
        {
            // The int overload of Random.Range excludes its upper bound, so 4 prizes give an index
            // from 0 to 3.
            var index = Random.Range(0, _currentPrizes.Count);
            var prize = _currentPrizes[index];
            var cell = new Containers.Models.Cell();
            cell.Put(prize.Item, prize.Count);
            var data = new InventoryObserver.Data
            {
                Cells = new[] {cell},
                OnSpaceEnough = () => OnEnoughSpace(index),
                Placement = "LotteryBox"
            };
            _addItems.Fire(data);
        }

        private void OnEnoughSpace(int index)
        {
            
            _transitions.Prize.Fire(_currentPrizes[index]);

            _currentPrizes.RemoveAt(index);
            // The prize is removed and the step advanced only after space was confirmed; the next
            // Refresh shows the following cost.
            _currentReward++;
        }

        private void OnOpenVideo()
        {
            _advertiseShow.ShowVideo("LotteryBox", OnVideo);
        }

        private void OnVideo(Result result)
        {
            // Only a successful ad gives a prize; the ad route skips the coin charge but still
            // advances _currentReward through OnEnoughSpace.
            if (result == Result.Success)
            {
                OnDublonsEnough();
            }
        }

        private void Refresh()
        {
            // Priority runs countdown, then next cost, then close; for example, with 3 costs and
            // _currentReward at 3, SetClose is shown.
            if (_data.IsTimer())
            {
                _view.SetTimer(GetTimer());
            }
            else if (_currentReward < _currentSetting.Costs.Length)
            {
                _view.SetCost(_currentSetting.Costs[_currentReward]);
            }
            else
            {
                _view.SetClose();
            }
        }

        private void RefreshPrizes()
        {
            // Called only from Listen, so removals made while the window is open reach the view on
            // the next Listen.
            _view.SetPrizes(_currentPrizes);
        }

        private List<MainBoxPrizeOpenManager.PrizeForMainBox> GetPrizes()
        {
            var result = new List<MainBoxPrizeOpenManager.PrizeForMainBox>();
            foreach (var entry in _currentContainer.Content.GetEntries())
            {
                // AgainCount -1 makes the prize popup hide its reopen text; closing that popup
                // runs this window's OnClose, which may restart the countdown and fires back.
                var prize = new MainBoxPrizeOpenManager.PrizeForMainBox(-1, _items.Get(entry.Uid), entry.Count,
                    () => OnClose());
                result.Add(prize);
            }

            return result;
        }

        private string GetTimer()
        {
            var through = TimeUtil.GetHDSFromSecons(_data.GetTimer());
            // The remaining seconds are formatted by TimeUtil and placed after the localized
            // label, separated by a space.
            return _localization.Get("Window.Lottery.AvailableThrough") + " " + through;
        }

        public class Transitions
        {
            public OnBack OnBack;
            public OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> Prize;

            public Transitions(OnBack onBack, WindowsController windows)
            {
                OnBack = onBack;
                Prize = windows.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            }
        }

        public class Data
        {
            /// <summary>
            /// The entries come from the station's data, so writing their Value changes that stored
            /// data.
            /// </summary>
            private readonly LongEntry _recipe;
            private readonly LongEntry _timestamp;
            private readonly LongEntry _duration;

            public Data(StationInstance instance)
            {
                // LINQ First throws InvalidOperationException when the station has no entry with
                // the given key.
                _recipe = instance.Data.First(x => x.Key == "Recipie");
                _timestamp = instance.Data.First(x => x.Key == "Timestamp");
                _duration = instance.Data.First(x => x.Key == "Duration");
            }

            public int GetTimer()
            {
                // Remaining seconds are (duration + start timestamp − now) in ticks divided by
                // 10,000,000; a 1 h duration started 30 min ago gives 1800.
                return (int) ((_duration.Value + _timestamp.Value - DateTime.Now.Ticks) / TimeSpan.TicksPerSecond);
            }

            public bool IsTimer()
            {
                // Zero or negative means the countdown has expired.
                return GetTimer() > 0;
            }

            public void Start()
            {
                // Stamps the start as now; the duration entry is left as it is and the "Recipie"
                // entry is set to 0.
                _timestamp.Value = DateTime.Now.Ticks;
                _recipe.Value = 0;
            }
        }
    }
}

/*
 * Runs the bank panel. It lists goods whose uid contains "nuclear_coins" alongside the IAP
 * catalog, buys them through the market controller, and grants coins for a rewarded video. A float
 * timer refills one video slot over 120 seconds. Initialize restores the timer from saved data
 * plus the time since the last save, Tick advances it every frame and saves it each second while
 * the panel is active, and a watched video subtracts one full refill. When the panel is not
 * active, Tick instead shows or hides the free-coins indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Acme.Merchant;
using Dublons.Signals;
using DefaultNamespace;
using Observer;
using Observer.Interfaces;
using Other;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Interfaces;
using Survival.ShowFreeCoins;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels {
    public class RegularIAPsManager : ITickable, IBank, IInitializable, IPanel {
        private const string EVENT_COUNT_NAME = "game.bank.free.coins";
        
        private const string VIDEO_SHOW_COUNT_KEY = "Bank.Video.Show.Count";
        private const string VIDEO_TIMER_KEY = "iaps.video.timer";
        private const string EXIT_MANAGER_KEY = "iaps.manager.exit";
        private const int VIDEO_TIME_FULL_RESTORE = 120;
        private const int VIDEO_MAX_SHOW = 1;
        
        private readonly UIRegularIAPsPanel _view;
        private readonly GoodsList _goods;
        private readonly MarketController _marketController;
        private readonly AdvertiseShow _advertise;
        private readonly Transitions _transitions;
        private readonly Loading _loading;
        private readonly DublonSignals _dublonSignals;
        private readonly List<Goods> _recipes;
        private readonly List<IAPItem> _iaps;
        private readonly IDataService _dataService;
        private readonly AnalyticsManager _analytics;
        private readonly ShowFreeCoinsManager.Set _setFreeCoins;
        private readonly ShowFreeCoinsManager.Hide _hideFreeCoins;

        /// <summary>
        /// Seconds between saves of the timer while the panel is visible.
        /// </summary>
        private float _savePeriod = 1f;

        /// <summary>
        /// Guards OnBuyComplete, so only the first completion after Listen grants rewards and opens
        /// the purchase popup.
        /// </summary>
        private bool _isOpen;

        /// <summary>
        /// Number of video slots ready, which is 0 or 1 with a single slot.
        /// </summary>
        private int _videoTimerFinish;
        private int _prevVideoTimerFinish = -1;

        private float _timer;
        private float _saveTimer;
        private int _videoShowCount;
        
        private Observer.Interfaces.IObserver<bool> _tutorialDone;
        private Observer.Interfaces.IObserver<Position> _playerPosition;

        public RegularIAPsManager(
            UIRegularIAPsPanel view,
            GoodsList goods,
            IAPsDataBase iaps,
            MarketController marketController,
            AdvertiseShow advertise,
            DublonSignals dublonSignals,
            IDataService dataService,
            Transitions transitions,
            AnalyticsManager analytics, 
            ShowFreeCoinsManager.Set setFreeCoins,
            ShowFreeCoinsManager.Hide hideFreeCoins,
            ObserverManager observerManager,
            Loading loading) {
            _view = view;
            _goods = goods;
            _marketController = marketController;
            _advertise = advertise;
            _transitions = transitions;
            _loading = loading;
            _dublonSignals = dublonSignals;
            _dataService = dataService;
            _analytics = analytics;
            _setFreeCoins = setFreeCoins;
            _hideFreeCoins = hideFreeCoins;
            _tutorialDone = observerManager.GetObserver<bool>("TutorialDone");
            _playerPosition = observerManager.GetObserver<Position>("PlayerPosition");
            
            _recipes = goods.All.ToList().FindAll(x => x.Uid.Contains("nuclear_coins"));
            _iaps = iaps.GetAll().ToList();
        }

        public string Uid => "RegularIAPs";

        public void Attach(Transform parent) {
            _view.Attach(parent);
            _view.SetRecipes(_recipes, _iaps);
        }

        public void Detach() {
            _view.Detach();
            _loading.Stop();
        }

        public void Listen() {
            _isOpen = false;
            _view.Listen(OnBuy, OnVideo);        
        }

        public void Unlisten() => _view.Unlisten();

        public void OnVideo() => _advertise.ShowVideo("bank", OnComplete);

        private void OnComplete(Advertising.Enums.Result advertiseResult) {
            if (advertiseResult != Advertising.Enums.Result.Success) return;

            // Uses up a full refill. Tick caps the timer at 120, so a video watched right at full
            // leaves the timer at 0.
            _timer -= VIDEO_TIME_FULL_RESTORE;
            
            // The video reward is the first reward amount of the goods whose uid contains
            // "coins_video".
            var iap = _goods.All.ToList().Find(x => x.Uid.Contains("coins_video"));
            _dublonSignals.DublonAdd.Fire(iap.Reward[0].Amount, "bank.video");
            _transitions.PurchaseDone.Fire(iap);
            
            _analytics.Event(EVENT_COUNT_NAME, new Dictionary<string, object> {
                ["count"] = ++_videoShowCount
            });
            _dataService.SetInt(VIDEO_SHOW_COUNT_KEY, _videoShowCount);
        }

        private void OnBuy(Goods obj) {
            // The loading indicator runs only when internet is available. Both success and failure
            // stop it.
            if (!_advertise.NoInternet()) _loading.Run();
            
            _marketController.Buy(obj, OnBuyComplete, OnFail);
        }

        private void OnFail() => _loading.Stop();

        private void OnBuyComplete( Goods obj) {
            _loading.Stop();
            
            if (_isOpen) return;

            // Every reward whose product is "nuclear_coins" adds that amount of dublons and turns
            // advertising off.
            foreach (var reward in obj.Reward) {
                if (reward.Product.Uid.Equals("nuclear_coins")) {
                    _dublonSignals.DublonAdd.Fire(reward.Amount, "bank.purchase");
                    _advertise.DisableAdvertise();
                }
            }

            _transitions.PurchaseDone.Fire(obj);
            _isOpen = true;
        }
        
        public void Tick() {
            _timer += Time.deltaTime;
        
            if (_timer > VIDEO_TIME_FULL_RESTORE) _timer = VIDEO_TIME_FULL_RESTORE;
            
            // With one slot, this is 1 only when the timer sits at the 120-second cap. For
            // example, 119.9 gives 0.
            _videoTimerFinish = (int) (_timer / VIDEO_TIME_FULL_RESTORE * VIDEO_MAX_SHOW);
            
            if (_view.gameObject.activeInHierarchy && _view.VideoCell != null) {
                _view.VideoCell.SwitchTimer(_videoTimerFinish, VIDEO_MAX_SHOW);
            
                _view.VideoCell.Activate(_videoTimerFinish > 0);

                // Seconds until the next slot. For example, a timer of 45 with no slot ready gives
                // (0+1)*120-45 = 75, shown through TimeSpan as 00:01:15.
                var leftSeconds = (_videoTimerFinish + 1) * VIDEO_TIME_FULL_RESTORE - _timer;

                var timeSpan = TimeSpan.FromSeconds((int)leftSeconds);
                _view.VideoCell.SetTime(timeSpan.ToString());
            
                // Saving happens only on this visible path, once per _savePeriod of accumulated
                // frame time. The current time is saved with the timer so OnOpen can catch up on
                // time spent away.
                _saveTimer += Time.deltaTime;
                if (_saveTimer < _savePeriod) return;

                _dataService.SetFloat(VIDEO_TIMER_KEY, _timer);
                _dataService.SetLong(EXIT_MANAGER_KEY, DateTime.Now.Ticks);
                
                _saveTimer = 0f;
                
                return;
            }

            // On the hidden path, the free-coins indicator shows the slot count only after the
            // tutorial is done and while the player position is not ToAnchor.
            if (_tutorialDone.Value && _playerPosition.Value != Position.ToAnchor) {
                _setFreeCoins.Fire(_videoTimerFinish, VIDEO_MAX_SHOW);
            }
            else {
                _hideFreeCoins.Fire();
            }
        }

        private void OnOpen() {
            _timer = _dataService.GetFloat(VIDEO_TIMER_KEY);
            // A zero timer is treated as full, so the video starts out ready.
            if (_timer == 0f) _timer = VIDEO_TIME_FULL_RESTORE;
            
            var lastCloseTimeTicks = _dataService.GetLong(EXIT_MANAGER_KEY);
            // A tick is 100 ns, so dividing by 10,000,000 gives whole elapsed seconds, truncated
            // by long division. For example, 25 seconds away from a timer of 60 gives 85.
            _timer += (DateTime.Now.Ticks - lastCloseTimeTicks) / 10000000;
            if (_timer > VIDEO_TIME_FULL_RESTORE) _timer = VIDEO_TIME_FULL_RESTORE;

            // Tick recomputes this value from the capped timer on its first frame.
            _videoTimerFinish = (int)(_timer / VIDEO_MAX_SHOW);
            _videoShowCount = _dataService.GetInt(VIDEO_SHOW_COUNT_KEY);
        }

        public void Initialize() => OnOpen();

        /// <summary>
        /// Wraps the window controller's opener for the purchase-done popup, which receives the
        /// goods that were bought.
        /// </summary>
        public class Transitions {
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;

            public Transitions(WindowsController window) {
                PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
            }
        }
    }
}

/*
 * Countdown shown while the raft sails to an island, with options to skip the wait by video, by
 * coins or, before the tutorial is done, for free. The deadline is kept as an absolute
 * realtimeSinceStartup value. Update recomputes the skip cost and button visibility every frame
 * and formats the remaining time until it reaches zero. Every way of finishing goes through Close,
 * which either closes at once or, for a fast move, reveals a go-to-island button. Listen must be
 * called to arm the buttons and the close callback.
 */
using System;
using Acme.Analytics;
using Acme.Gui;
using Acme.Localization.Controllers;
using DefaultNamespace;
using DG.Tweening;
using Observer;
using Observer.Models;
using Plugins.Extensions.Acme.Utils;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using Adrvertise;
using Dublons.Signals;
using InteractableInterface.Signals;
using UnityEngine.UI;

namespace Survival.Islands.View.Windows.View
{
    public class SwimIslandWindow : MonoBehaviour
    {
        [Inject] private LocalizationManager _localization;
        [Inject] private AdvertiseShow _advertise;
        [Inject] private Boat _boat;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private PlayerManager _player;
        [Inject] private DublonSignals _dublonsSignals;
        [Inject] private UpdateInterfaceTree _updateTree;

        [SerializeField] private GameObject _body;
        [SerializeField] private Text _time;
        [Header("Ускорение")]
        [SerializeField] private UISimpleButton _videoAcc;
        [SerializeField] private UISimpleButton _coinsAcc;
        [SerializeField] private UISimpleButton _freeAcc;
        [SerializeField] private UISimpleButton _goIsland;
        [SerializeField] private Text _textCost;

        private Action _onClose;
        private bool _isFastMovedOnIsland;
        /// <summary>
        /// Absolute deadline in realtimeSinceStartup seconds, not a duration.
        /// </summary>
        private float _timeSwim;
        private float _pauseTime;
        private int _costAcceleration;
        /// <summary>
        /// Set by Close to freeze Update, and cleared by Listen.
        /// </summary>
        private bool _stop;
        [Inject] private ObserverManager _observerManager;
        private Observable<bool> _tutorialDone;

        private void Awake()
        {
            // The observer is cast to Observable<bool>, so it must be that type or the cast
            // throws.
            _tutorialDone = (Observable<bool>)_observerManager.GetObserver<bool>("TutorialDone");
        }

        public void SetTimer(int time)
        {
            // E.g. time 30 at realtime 100 gives a deadline of 130. The window body appears only
            // for waits over 10 seconds.
            _timeSwim = time + Time.realtimeSinceStartup;
            _body.SetActive(time>10);
        }

        public void SetFastMoved(int time)
        {
            // Moves under 2 seconds count as fast, and Close then keeps the window open for the
            // go-to-island button.
            _isFastMovedOnIsland = time < 2;
        }

        private void Update()
        {
            if (_stop) return;
            // Cost is recomputed before the buttons because their visibility depends on it being
            // above zero.
            GetCost();
            
            _videoAcc.gameObject.SetActive(_advertise.IsVideoReady() && _costAcceleration > 0);
            // The coins and free buttons are mutually exclusive on tutorial state, while the video
            // button depends on an ad being ready.
            _coinsAcc.gameObject.SetActive(TutorDone() && _costAcceleration > 0);
            _freeAcc.gameObject.SetActive(!TutorDone() && _costAcceleration > 0);
            
            // Realtime is used, so timescale does not slow the countdown, e.g. 125 seconds left
            // shows "02:05".
            int timeRemain = (int)(_timeSwim - Time.realtimeSinceStartup);
            if (timeRemain < 0) timeRemain = 0;
            var minute = timeRemain / 60;
            var second = timeRemain % 60;
            _time.text = minute.ToString("D2") + ":" + second.ToString("D2");
            if (timeRemain == 0)
            {
                // Close sets _stop, so Update returns early afterwards and this runs once.
                Close();
            }
        }

        private bool TutorDone()
        {
            return _tutorialDone.Value;
        }

        public void Pause()
        {
            _pauseTime = Time.realtimeSinceStartup;
        }

        public void Resume()
        {
            // Shifts the deadline by the paused span, e.g. pausing at 200 and resuming at 230
            // moves it 30 seconds later. Needs a prior Pause.
            _timeSwim = Time.realtimeSinceStartup - _pauseTime + _timeSwim;
        }
        
        private void Start()
        {
            // Reparents under the HUD controller, so one must exist in the scene.
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }

        private void GetCost()
        {
            // The cost is derived by Cost.GetInt from the seconds still left.
            _costAcceleration = Cost.GetInt(_timeSwim - Time.realtimeSinceStartup);
            _textCost.text = _costAcceleration.ToString();
        }
        
        public void Listen(Action onClose)
        {
            _onClose = onClose;
            _videoAcc.Listen(OnVideo);
            _coinsAcc.Listen(OnCoins);
            _freeAcc.Listen(OnFree);
            _goIsland.gameObject.SetActive(false);
            _goIsland.Listen(CloseWindow);
            // Re-enables Update, so a reused window starts counting again.
            _stop = false;
            // Waits one second of unscaled time (the true flag) before firing the interface-tree
            // refresh.
            DOVirtual.DelayedCall(1f, () => _updateTree.Fire(), true);
        }
        
        private void OnFree()
        {
            _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            _analyticsRaft.OnIslandSpeedup("free");
            Close();
        }

        private void OnCoins()
        {
            // Does nothing when the player's dublons are below the current cost.
            if (_player.GetPlayerJson().Dublon < _costAcceleration) return;
            _analytics.Event("coin.button.click");
            if (!TutorDone())
            {
                _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            }
            _analyticsRaft.OnIslandSpeedup("coins");
            // Close is passed as the success callback, so the window finishes only after the
            // subtraction reports success.
            _dublonsSignals.DublonSubtract.Fire(_costAcceleration, Close, null, "island_travel");
        }
        
        private void OnVideo()
        {
            _advertise.ShowVideo("travel", OnComleteVideo);
        }

        private void OnComleteVideo(Advertising.Enums.Result result)
        {
            // Only a successful video finishes the wait, and any other result leaves the countdown
            // running.
            if (result != Advertising.Enums.Result.Success)
                return;
            _analyticsRaft.OnIslandSpeedup("video");
            Close();
        }

        private void Close()
        {
            _stop = true;
            // A normal move closes the window right away, invoking and dropping the close
            // callback. The code below still runs and records completion.
            if (!_isFastMovedOnIsland)
            {
                CloseWindow();
            }

            // Guards against a second Close showing the button or sending the completion event
            // twice.
            if (_goIsland.gameObject.activeSelf) return;
            _coinsAcc.gameObject.SetActive(false);
            _videoAcc.gameObject.SetActive(false);
            _goIsland.gameObject.SetActive(true);
            _analyticsRaft.OnIslandComplete();
        }

        private void CloseWindow()
        {
            // The callback is cleared after use so it cannot fire twice, and Unlisten clears it
            // again and detaches every button.
            if (_onClose != null) _onClose.Invoke();
            _onClose = null;
            gameObject.SetActive(false);
            Unlisten();
        }

        public void Unlisten()
        {
            _onClose = null;

            if (_videoAcc != null) _videoAcc.Unlisten();
            if (_coinsAcc != null) _coinsAcc.Unlisten();
            if (_freeAcc != null) _freeAcc.Unlisten();
            if (_goIsland != null) _goIsland.Unlisten();
        }
    }
}

/*
 * Runs the respawn window that follows game over. Show loads the player, clears its respawn type
 * and configures one view button per respawn option. A click looks up its option by the same index
 * and then starts a new game, plays a rewarded video or spends dublons. Every chosen path marks
 * the player dead, saves and records analytics before loading the Game scene. The dublon path
 * loads it directly, and the other paths go through Next, which hides the window first; the bank
 * button opens the bank window.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising;
using Advertising.Enums;
using DefaultNamespace;
using Dublons.Signals;
using LoadLevelManager;
using Save.Models;
using Survival.Controllers;
using Survival.GameOver;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Windows
{
    public class RespawnWindowManager : AbstractWindowManager, IRootWindow
    {
        private readonly RespawnWindowView _view;
        private readonly Transitions _transitions;
        private readonly PlayerManager _playerManager;
        private readonly LevelManager _levelManager;
        private readonly AnalyticsManager _analytics;
        private readonly StatusesSettings _statusesSettings;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        private readonly IDataService _dataService;
        private PlayerJson _player;
        private int _deathCount;
        private bool _noNeedVideoEnd;

        public RespawnWindowManager(RespawnWindowView view, Transitions transitions, PlayerManager playerManager,
            AdvertiseShow advertise, LevelManager levelManager, IDataService dataService,
            DublonSignals dublonSignals, AnalyticsManager analytics, StatusesSettings statusesSettings) :
            base(view)
        {
            _view = view;
            _transitions = transitions;
            _playerManager = playerManager;
            _levelManager = levelManager;
            _analytics = analytics;
            _statusesSettings = statusesSettings;
            _dublonSignals = dublonSignals;
            _advertise = advertise;
            _dataService = dataService;
        }

        public override void Show()
        {
            base.Show();
            // Cleared on each show so that a video completing later can still trigger Next.
            _noNeedVideoEnd = false;
            _player = _playerManager.GetPlayerJson();
            _view.SetPlayerDublon(_player.Dublon);
            // Reset so that the saved type always reflects the choice made in this window.
            _player.RespawnType = RespawnType.None;

            for (var i = 0; i < _statusesSettings.RespawnsSettings.Length; i++)
            {
                // Options other than video and dublon, such as free, pass -1.
                var cost = -1;

                switch (_statusesSettings.RespawnsSettings[i].Type)
                {
                    case RespawnType.Video:
                        cost = 0;
                        break;
                    case RespawnType.Dublon:
                        cost = _statusesSettings.RespawnsSettings[i].DublonCost;
                        break;
                }
                // Button i is configured from setting i, so the view's button order must match
                // RespawnsSettings.
                _view.SetButton(i, cost);
            }
        }

        public override void Listen()
        {
            _view.Listen(OnButtonClick, OnBank);
            // The view object is activated here, after the handlers are attached.
            _view.gameObject.SetActive(true);
        }

        private void OnButtonClick(int index)
        {
            // Types with no case do nothing on click.
            switch (_statusesSettings.RespawnsSettings[index].Type)
            {
                case RespawnType.Free:
                    OnNewGame();
                    break;
                case RespawnType.Video:
                    OnVideo();
                    break;
                case RespawnType.Dublon:
                    OnDublon(_statusesSettings.RespawnsSettings[index].DublonCost);
                    break;
            }
        }
        private void OnNewGame()
        {
            _player.RespawnType = RespawnType.Free;
            SavePlayer();
            _analytics.Event("player.respawn", new Dictionary<string, object>
            {
                {"type", "NewGame"}
            });

            // The tutorial await index becomes 13 only when saved tutorial data exists and marks
            // the tutorial done; otherwise it is 0.
            int tutorialStart = 0;
            if (_dataService.GetObject<TutorialJson>("Tutorial.Data")!=null)
            {
                var isDone = _dataService.GetObject<TutorialJson>("Tutorial.Data").IsTutorialDone;

                if (isDone)
                {
                    tutorialStart = 13;
                }
            }
            _dataService.SetInt(Quests.TutorialManager.AWAIT_INDEX, tutorialStart);


            Next();
        }

        private void Next()
        {
            // Outside the GameOver scene, Next returns without hiding or loading and leaves the
            // window open.
            if (SceneManager.GetActiveScene().name != "GameOver")
            {
                return;
            }
            // Set before hiding so that a video completing later does not run Next a second time.
            _noNeedVideoEnd = true;
            _view.Unlisten();
            Debug.Log("Hide banner in Next");
            _advertise.HideBanner();
            // The Game scene loads only in Hide's completion callback, after the view's hide
            // delay.
            Hide(StartNew);
        }

        private void StartNew()
        {
            _levelManager.LoadScene("Game");
        }

        private void OnDublon(int cost)
        {
            // On too few dublons the dublon button is shaken.
            _dublonSignals.DublonSubtract.Fire(cost, OnEnough, () =>
            {
                _view.BlockedButton(ButtonWithCost.CostType.Dublon);
            }, "resurrection");
        }

        private void OnEnough()
        {
            // Unlike Next, this path loads Game at once, with no scene check and no hide delay.
            _view.DisableButton(ButtonWithCost.CostType.Dublon);
            Debug.Log("Hide banner in OnDublon");
            _advertise.HideBanner();
            _player.RespawnType = RespawnType.Dublon;
            _analytics.Event("player.respawn", new Dictionary<string, object>
            {
                {"type", "Dublon"}
            });

            GoToGame();
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("resurrection", OnVideoComplete);
        }

        private void OnVideoComplete(Result result)
        {
            // Only Success respawns; any other result shakes the video button.
            switch (result)
            {
                case Result.Success:
                    _view.DisableButton(ButtonWithCost.CostType.Video);
                    _player.RespawnType = RespawnType.Video;
                    SavePlayer();
                    _analytics.Event("player.respawn", new Dictionary<string, object>
                    {
                        {"type", "Video"}
                    });

                    // Skipped if Next has already run for this window.
                    if (!_noNeedVideoEnd)
                    {
                        Next();
                    }
                    break;
                default:
                    _view.BlockedButton(ButtonWithCost.CostType.Video);
                    break;
            }
        }

        private void SavePlayer()
        {
            // Every respawn path stores the player as dead, whatever type was chosen.
            _player.IsDie = true;
            _playerManager.SaveData(_player);
        }

        private void GoToGame()
        {
            SavePlayer();
            _levelManager.LoadScene("Game");
        }

        private void OnBank()
        {
            // Fires the bank transition, and this window's handlers stay attached.
            _transitions.Bank.Fire();
        }

        public class Transitions
        {
            public readonly OpenSignal<BankManager> Bank;

            public Transitions(WindowsController window)
            {
                // Resolved once, when the transitions object is built.
                Bank = window.Window<BankManager>();
            }
        }
    }
}

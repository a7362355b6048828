/*
 * These tests drive a started game through its shop and monetisation flows: buying missing
 * ingredients or hunger and thirst, death and respawn, video ads and the banner, backpack and
 * chest extension, the lottery box, coin chests and a new game. Each test starts its own TestGame
 * and disposes it through using. Most steps fire a signal or tap a named control, then advance
 * with Frame or Wait before asserting on resolved services, the top window or the text dump from
 * Screen. Static switches such as AdvertiseController.Ready, MarketController.Approve and
 * Application.internetReachability are changed inside try/finally so later tests see the default
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Advertising;
using Containers.Controllers;
using ItemsPurchase;
using ItemsPurchase.Signals;
using Save.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Windows;
using Things.Models;
using Xunit;

namespace Raft.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Returns the last entry of WindowsController.Opened, or null when that list is empty;
        /// tests read it as the window on top and null as "no window open".
        /// </summary>
        private static object Top(TestGame game)
        {
            return game.Resolve<WindowsController>().Opened.LastOrDefault();
        }

        private static PlayerJson Player(TestGame game)
        {
            return game.Resolve<PlayerManager>().GetPlayerJson();
        }

        /// <summary>
        /// Thing is taken from the resolved item's Uid, not from the uid argument, so the
        /// ingredient always names the item that Items returned.
        /// </summary>
        private static Ingredient Ingredient(TestGame game, string uid, int amount)
        {
            var item = game.Resolve<Items>().Get(uid);
            return new Ingredient { Thing = item.Uid, Amount = amount, Item = item };
        }

        /// <summary>
        /// OnEnough only flips a local flag, and exactly one frame is run after firing, so the
        /// result is true only if the action ran within that frame.
        /// </summary>
        private static bool TryRemove(TestGame game, params Ingredient[] ingredients)
        {
            var done = false;
            game.Resolve<TryRemoveItems>().Fire(new ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients, OnEnough = () => done = true, Placement = "test"
            });
            game.Game.Frame();
            return done;
        }

        [Fact]
        public void HeldIngredientsRunTheActionAtOnce()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 5);

            // Five wood are held and five are asked for, so the action runs with no purchase
            // window opened.
            Assert.True(TryRemove(game, Ingredient(game, "Wood", 5)));
            Assert.Null(Top(game));
        }

        [Theory]
        [InlineData("_coinsButton", 20 - 9)]
        [InlineData("_videoButton", 20)]
        public void MissingIngredientsArePricedAtCostTimesShortfallAndBought(string button, int coinsLeft)
        {
            using var game = TestGame.Start();
            Player(game).Dublon = 20;
            var backpack = game.Resolve<StackContainer>();
            backpack.Put(new ThingType("Wood"), 2);
            var done = false;
            game.Resolve<TryRemoveItems>().Fire(new ItemsPurchaseManager.IngredientData
            {
                Ingredients = new[] { Ingredient(game, "Wood", 5), Ingredient(game, "Rope", 1) },
                OnEnough = () => done = true, Placement = "test"
            });
            game.Game.Frame();

            // With only 2 of 5 wood and no rope, the action does not run at once; the
            // purchase-with-video window opens instead.
            Assert.IsType<ItemsPurchaseWithVideoManager>(Top(game));
            Assert.Contains("_cost: \"9\"", game.Game.Screen()); // 3 wood at 2 + 1 rope at 3
            game.Game.Tap("UIItemPurchseWithVideoPopup." + button);

            Assert.True(done);
            // The expected counts equal the full amounts asked for: 2 held plus 3 bought wood, and
            // 1 bought rope.
            Assert.Equal(5, backpack.Count("Wood"));
            Assert.Equal(1, backpack.Count("Rope"));
            Assert.Equal(coinsLeft, Player(game).Dublon);
        }

        [Fact]
        public void AMissingItemThatCostsNothingShowsTheAlert()
        {
            using var game = TestGame.Start();

            // No wood is held and the test treats the Dublon item as having no price, so no buy
            // offer appears: the alert opens and OnEnough does not run.
            Assert.False(TryRemove(game, Ingredient(game, "Wood", 1), Ingredient(game, "Dublon", 1)));

            Assert.IsType<AlertPopupManager>(Top(game));
        }

        [Theory]
        [InlineData("_coinsButton", 100 - 10 * 5 - 5 * 5)]
        [InlineData("_videoButton", 100)]
        public void HungerAndThirstShortfallsAreBoughtForCoinsOrAVideo(string button, int coinsLeft)
        {
            using var game = TestGame.Start();
            var player = Player(game);
            player.Dublon = 100;
            player.Hunger = new Status { Value = 30 };
            player.Thirst = new Status { Value = 45 };
            var done = false;

            game.Resolve<TryRemoveStatus>().Fire(new ItemsPurchaseManager.StatusData
            {
                HValue = 40, TValue = 50, OnEnough = () => done = true, Placement = "test"
            });
            // No Frame is run after firing, so the popup text must already be on screen straight
            // after the signal.
            Assert.Contains("_cost: \"75\"", game.Game.Screen());
            game.Game.Tap("UIItemPurchseWithVideoPopup." + button);

            Assert.True(done);
            Assert.Equal(40, player.Hunger.Value);
            Assert.Equal(50, player.Thirst.Value);
            Assert.Equal(coinsLeft, player.Dublon);
            // After either payment both statuses sit exactly at the asked values and no window is
            // left open.
            Assert.Null(Top(game));
        }
    
        /// <summary>A hungry player with one step's health left plays through hunger's next step.</summary>
        private static TestGame Die(int coins)
        {
            var game = TestGame.Start();
            Player(game).Dublon = coins;
            // Resolved with its result unused, ahead of the StatisticsAdd signal; the death screen
            // later shows the 3 kills fired here as shark kills.
            game.Resolve<Statistics.StatisticsManager>();
            game.Resolve<Statistics.Signals.StatisticsAdd>().Fire("player.enemyKills", 3);
            var settings = game.Resolve<StatusesSettings>();
            game.Resolve<PlayerStatus>().Hunger.SetValue(0);
            // Health equals exactly one damage step and hunger is already zero, so the next hunger
            // tick is fatal.
            game.Resolve<PlayerStatus>().Health.SetValue(settings.Damage);
            // Waiting one second past the hunger interval makes sure that tick has happened before
            // the helper returns.
            game.Game.Wait(settings.HungerSeconds + 1);
            return game;
        }

        [Fact]
        public void DeathShowsTheCauseAndStatisticsThenTheRespawnWindow()
        {
            using var game = Die(0);

            var screen = game.Game.Screen();
            Assert.Contains("_heading: \"YOU STARVED\"", screen);
            Assert.Contains("_sharkKills: \"3\"", screen);
            // The recorded game time is expected to be HungerSeconds truncated to int, so the
            // extra second waited in Die is not counted.
            Assert.Equal((int)game.Resolve<StatusesSettings>().HungerSeconds, game.Resolve<Statistics.StatisticsManager>().Get("player.gameTime"));

            game.Game.Tap("StatisticsWindowView._next");
            game.Game.Wait(1);

            Assert.IsType<RespawnWindowManager>(Top(game));
            // The third respawn button is labelled 50; the respawn tests expect 60 coins to leave
            // 10 and 49 coins to be too few.
            Assert.Contains("_respawnButtons[2]: \"50\" [button]", game.Game.Screen());
        }

        [Fact]
        public void ARestartBeforeAWayBackIsChosenReturnsToTheGameOverScreen()
        {
            using var game = Die(0);

            // Restarting while dead reloads into the GameOver scene, with the same death heading
            // and IsDie still true.
            game.Restart();
            game.Game.Wait(1);

            Assert.Equal("GameOver", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains("_heading: \"YOU STARVED\"", game.Game.Screen());
            Assert.True(Player(game).IsDie);
        }

        [Theory]
        [InlineData(0, 60, RespawnType.Free, 60)]
        [InlineData(1, 60, RespawnType.Video, 60)]
        [InlineData(2, 60, RespawnType.Dublon, 10)]
        public void EachRespawnButtonRespawnsIntoTheGame(int button, int coins, RespawnType type, int coinsLeft)
        {
            using var game = Die(coins);
            game.Game.Tap("StatisticsWindowView._next");
            game.Game.Wait(1);

            game.Game.Tap("RespawnWindowView._respawnButtons[" + button + "]");
            game.Game.Wait(1);

            Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Reads the data back through LoadData, so these assertions cover what was stored by
            // the respawn.
            var player = game.Resolve<PlayerManager>().LoadData();
            Assert.False(player.IsDie);
            Assert.Equal(type, player.RespawnType);
            Assert.Equal(coinsLeft, player.Dublon);
            Assert.True(player.Hunger.IsMaximum && player.Thirst.IsMaximum && player.Health.IsMaximum);
        }

        [Fact]
        public void TooFewCoinsForTheRespawnKeepTheRespawnWindow()
        {
            // 49 is one coin below the 50 price: the scene stays GameOver, the respawn window
            // stays on top and no coins are taken.
            using var game = Die(49);
            game.Game.Tap("StatisticsWindowView._next");
            game.Game.Wait(1);

            game.Game.Tap("RespawnWindowView._respawnButtons[2]");
            game.Game.Wait(1);

            Assert.Equal("GameOver", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.IsType<RespawnWindowManager>(Top(game));
            Assert.Equal(49, Player(game).Dublon);
        }

        [Fact]
        public void TheRespawnWindowsBankButtonOpensTheBank()
        {
            using var game = Die(0);
            game.Game.Tap("StatisticsWindowView._next");
            game.Game.Wait(1);

            game.Game.Tap("RespawnWindowView._bank");

            Assert.IsType<BankManager>(Top(game));
            Assert.Contains("[UIRegularIAPsPanel]", game.Game.Screen());
        }

        /// <summary>
        /// Null means the callback had not fired after one frame; tests use that to tell "no result
        /// yet" from a real Result.
        /// </summary>
        private static Advertising.Enums.Result? ShowVideo(TestGame game)
        {
            Advertising.Enums.Result? result = null;
            game.Resolve<DefaultNamespace.AdvertiseShow>().ShowVideo("test", r => result = r);
            game.Game.Frame();
            return result;
        }

        /// <summary>The parked request's six seconds of waiting, passed on the wall clock it reads.</summary>
        private static void PassTheVideoWait(TestGame game)
        {
            // The field holds DateTime ticks; it is looked up by exact name, so if it were renamed
            // GetField would return null and SetValue would throw.
            var field = typeof(DefaultNamespace.AdvertiseShow).GetField("_waitingVideoTime",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            field.SetValue(game.Resolve<DefaultNamespace.AdvertiseShow>(), System.DateTime.Now.AddSeconds(-6).Ticks);
            game.Game.Frame();
        }

        [Fact]
        public void AWatchedVideoSucceedsUnderTheSplashThatHidesOnReturn()
        {
            using var game = TestGame.Start();
            var splash = game.Resolve<DefaultNamespace.AdvertiseSplash>();
            var logs = new List<string>();
            // Collects Unity log messages; the handler is removed right after the video so only
            // this request's messages are checked.
            UnityEngine.Application.LogCallback log = (message, trace, type) => logs.Add(message);
            UnityEngine.Application.logMessageReceived += log;

            Assert.Equal(Advertising.Enums.Result.Success, ShowVideo(game));
            UnityEngine.Application.logMessageReceived -= log;

            Assert.Contains(logs, l => l.Contains("SHOW SPLASH"));
            Assert.Contains(logs, l => l.Contains("HIDE SPLASH"));
            Assert.False(splash.gameObject.activeSelf);
        }

        [Fact]
        public void WithNoNetworkTheNoInternetAlertShows()
        {
            using var game = TestGame.Start();
            // Reset in finally to LAN reachability so later tests in the same process are not left
            // offline.
            UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.NotReachable;
            try
            {
                Assert.Null(ShowVideo(game));
                Assert.IsType<AlertAttentionPopupManager>(Top(game));
            }
            finally
            {
                UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        [Fact]
        public void WithNoAdTheUnavailableWindowShowsThreeTimesThenTheAlert()
        {
            using var game = TestGame.Start();
            AdvertiseController.Ready = false;
            try
            {
                // Each request shows nothing until the wait is passed; the first three then open
                // the no-ads window and the fourth the attention alert. OnBack closes the window
                // before the next attempt.
                for (var i = 1; i <= 4; i++)
                {
                    Assert.Null(ShowVideo(game));
                    Assert.Null(Top(game));
                    PassTheVideoWait(game);

                    if (i < 4) Assert.IsType<NoAdvManager>(Top(game));
                    else Assert.IsType<AlertAttentionPopupManager>(Top(game));
                    game.Resolve<Acme.Gui.Signals.OnBack>().Fire();
                }
            }
            finally
            {
                AdvertiseController.Ready = true;
            }
        }

        [Fact]
        public void TheBannerShowsUnlessAdsWereDisabled()
        {
            using var game = TestGame.Start();
            var banner = game.Resolve<Acme.Gui.Controllers.AdvertiseManager>().Controller.Banner();
            Assert.True(banner.IsShown);

            game.Resolve<DefaultNamespace.AdvertiseShow>().DisableAdvertise();
            // The restart checks that disabling ads lasts across a reload, not only for the
            // running game.
            game.Restart();

            Assert.False(game.Resolve<Acme.Gui.Controllers.AdvertiseManager>().Controller.Banner().IsShown);
        }

        [Theory]
        [InlineData(20, "UINotEnoughSpacePopup._extendButton")]
        [InlineData(30, "UINotEnoughSpacePopup._videoButton", "YesNoPopup._yesButton")]
        public void TheNotEnoughSpacePopupEnlargesTheBackpackForCoinsOrAVideo(int coinsLeft, params string[] taps)
        {
            using var game = TestGame.Start();
            Player(game).Dublon = 30;
            var extended = false;
            // A single action is passed, and the extended flag shows whether it ran.
            game.Resolve<InventoryObserver.Transitions>().NotEnoughSpace.Fire(new System.Action[] { () => extended = true });
            game.Game.Frame();
            Assert.Contains("_cost: \"10\"", game.Game.Screen());

            foreach (var tap in taps)
            {
                game.Game.Tap(tap);
            }

            Assert.True(extended);
            // The backpack storage is resolved by the "Backpack" id, and the test expects it to
            // have 17 cells after extension.
            Assert.Equal(17, game.Game.Container.ResolveId<Containers.IStorage>("Backpack").Cells.Length);
            Assert.Equal(coinsLeft, Player(game).Dublon);
            Assert.Null(Top(game));
        }

        /// <summary>A video asked for while no ad is available shows the no-ads window, whose OK opens the bank.</summary>
        private static void OpenBankFromTheNoAdsWindow(TestGame game)
        {
            // Ready is false only for the request and the wait, and is restored before the OK tap
            // opens the bank.
            AdvertiseController.Ready = false;
            try
            {
                ShowVideo(game);
                PassTheVideoWait(game);
            }
            finally
            {
                AdvertiseController.Ready = true;
            }

            game.Game.Tap("UIInfoWindowNoAdv._okButton");
        }

        [Fact]
        public void WithNoAdAVideoRequestShowsTheNoAdsWindowThatLeadsToTheBank()
        {
            using var game = TestGame.Start();

            OpenBankFromTheNoAdsWindow(game);

            Assert.IsType<BankManager>(Top(game));
            Assert.Contains("_cells[0]: <coins_chest_01> \"100\" \"$0.99\" [button]", game.Game.Screen());
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 100)]
        public void ACoinPackIsPaidByTheMarketAndThenTurnsAdsOff(bool bought, int coins)
        {
            using var game = TestGame.Start();
            OpenBankFromTheNoAdsWindow(game);
            // Approve decides whether the market reports the purchase as paid; it is reset to
            // false in finally for other tests.
            Acme.Market.MarketController.Approve = bought;
            try
            {
                game.Game.Tap("UIRegularIAPsPanel._cells[0]");
            }
            finally
            {
                Acme.Market.MarketController.Approve = false;
            }

            Assert.Equal(coins, Player(game).Dublon);
            game.Restart();
            // An approved 100-coin pack turns the banner off after a restart; a refused one leaves
            // 0 coins and the banner shown.
            Assert.Equal(!bought, game.Resolve<Acme.Gui.Controllers.AdvertiseManager>().Controller.Banner().IsShown);
        }

        [Fact]
        public void TheFreeCoinsVideoGrantsCoinsAndRefillsIn120Seconds()
        {
            using var game = TestGame.Start();
            OpenBankFromTheNoAdsWindow(game);

            game.Game.Tap("UIRegularIAPsPanel._videoCell");
            game.Resolve<Acme.Gui.Signals.OnBack>().Fire();

            // The free video grants 10 coins, and the cell then reads 0/1 with a 00:01:59
            // countdown.
            Assert.Equal(10, Player(game).Dublon);
            Assert.Contains("_videoCell: \"0/1\" \"00:01:59\"", game.Game.Screen());
            // Waiting the full 120 seconds refills the cell, which shows 1/1 with a button when
            // the bank is reached again through the no-ads window.
            game.Game.Wait(120);
            game.Resolve<Acme.Gui.Signals.OnBackFull>().Fire();
            OpenBankFromTheNoAdsWindow(game);
            Assert.Contains("_videoCell: \"1/1\" [button]", game.Game.Screen());
        }

        /// <summary>A placed station opened by the player, as the station's prefab and builder give it.</summary>
        private static StationInstance OpenStation(TestGame game, string kind)
        {
            // The private _station field is set through reflection to the kind, and the uid is the
            // kind plus ".1"; the station is initialised before OpenStation fires, and the
            // StationManager's current station is returned.
            var station = new UnityEngine.GameObject(kind).AddComponent<Survival.Components.UIStationComponent>();
            typeof(Survival.Components.UIStationComponent).GetField("_station",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(station, kind);
            station.Uid = kind + ".1";
            game.Resolve<StationManager>().InitializeStation(station);
            game.Resolve<Survival.Signals.OpenStation>().Fire(station);
            return game.Resolve<StationManager>().Current;
        }

        private static void OpenLotteryBox(TestGame game)
        {
            OpenStation(game, "LotteryBox");
            game.Game.Frame();
        }

        [Fact]
        public void EachLotteryRollCostsTheNextCostAndClosingStartsTheCooldown()
        {
            using var game = TestGame.Start();
            Player(game).Dublon = 30;
            var backpack = game.Resolve<StackContainer>();
            OpenLotteryBox(game);

            // Free, video and coin rolls are taken in that order; each opens the prize window, and
            // "again" returns to the box with that prize no longer in the slots.
            foreach (var button in new[] { "_openFree", "_openVideo", "_open" })
            {
                var before = game.Game.Screen();
                Assert.Contains(button + ":  [button]", before);
                game.Game.Tap("UILotteryBoxWindow." + button);
                Assert.IsType<MainBoxPrizeOpenManager>(Top(game));
                game.Game.Tap("UIMainBoxPrizeOpen._againButton");
                Assert.NotEqual(before, game.Game.Screen()); // the prize left the slots
            }

            // Only the coin roll is paid here, so 30 - 10 = 20 remain.
            Assert.Equal(20, Player(game).Dublon);
            // Exactly three of the six listed item kinds are expected in the backpack after the
            // three rolls.
            Assert.Equal(3, new[] { "Wood", "Rope", "Plastic", "QuestBottle", "QuestCanned", "Hook" }.Count(i => backpack.Count(i) > 0));
            // After three rolls no open button remains, and reopening the box after closing shows
            // the cooldown timer instead.
            Assert.DoesNotContain("_open", game.Game.Screen());
            game.Game.Tap("UILotteryBoxWindow._close");

            OpenLotteryBox(game);
            Assert.Contains("_timer:", game.Game.Screen());
            Assert.DoesNotContain("_open", game.Game.Screen());
        }

        [Fact]
        public void AClosedLotteryBoxShowsItsCooldownAndNoOpenButtonsAlsoAfterARestart()
        {
            using var game = TestGame.Start();
            var box = game.Resolve<Survival.Signals.Constructions>().Find("LotteryBox");
            // Built at (0, 0, 1) through the Builder, so the box can be clicked by its clone name.
            game.Resolve<Construct.Controllers.Builder>().Create(box, box.Placement, new UnityEngine.Vector3(0, 0, 1), UnityEngine.Quaternion.identity);
            game.Game.Click("LotteryBox(Clone)");
            game.Game.Tap("UILotteryBoxWindow._close");

            for (var restart = 0; restart < 2; restart++)
            {
                game.Game.Click("LotteryBox(Clone)");
                game.Game.Wait(1);

                var screen = game.Game.Screen();
                // The pattern accepts 09:50 to 10:00, allowing for the one-second wait and timing
                // drift in a ten-minute cooldown.
                Assert.Matches("_timer: \"Available in 00:(09:5[0-9]|10:00)\"", screen);
                Assert.DoesNotContain("_open", screen);
                game.Game.Tap("UILotteryBoxWindow._cross");
                // The restart at the end of each pass makes the second pass check that the closed
                // box keeps its cooldown after a reload.
                game.Restart();
            }
        }

        [Fact]
        public void ACaughtCoinChestOffersItsCoinsForAVideo()
        {
            using var game = TestGame.Start();
            Assert.DoesNotContain("_buttonDubli", game.Game.Screen());

            // With a hook on the belt, a short hold, a wait and a long hold on the action button
            // end with the coin chest countdown showing.
            HudTests.HoldOnBelt(game, "Hook", 1);
            game.Game.Hold("UIHudControlsPanel._actionButton", 0.2f);
            game.Game.Wait(2);
            game.Game.Hold("UIHudControlsPanel._actionButton", 5);
            Assert.Matches("_dublonTime: \"0[12]:[0-9]{2}\"", game.Game.Screen());
            game.Game.Tap("UIHudControlsPanel._buttonDubli");
            var offer = System.Text.RegularExpressions.Regex.Match(game.Game.Screen(), "_text: \"\\+([0-9]+) coins\"");
            // The offered amount is read from the popup text and must lie between 5 and 10 coins.
            Assert.InRange(int.Parse(offer.Groups[1].Value), 5, 10);
            game.Game.Tap("UIDublonChestOpenView._video");

            // Coins start at zero here, so after the video the balance equals the offered amount,
            // and the chest button and countdown disappear.
            Assert.Equal(int.Parse(offer.Groups[1].Value), Player(game).Dublon);
            Assert.DoesNotContain("_buttonDubli", game.Game.Screen());
            Assert.DoesNotContain("_dublonTime", game.Game.Screen());
        }

        [Fact]
        public void ANewGameClearsTheSaveAndReloadsAsANewPlayer()
        {
            using var game = TestGame.Start();
            Player(game).Dublon = 50;
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 5);

            game.Game.Tap("UIHudControlsPanel._pauseButton");
            game.Game.Tap("UIPauseWindow._newGameButton");
            game.Game.Tap("YesNoPopup._yesButton");

            // Coins and wood are zero straight after the confirmation; the restart checks they
            // stay zero and the new player is alive.
            Assert.Equal(0, Player(game).Dublon);
            Assert.Equal(0, game.Resolve<StackContainer>().Count("Wood"));
            game.Restart();
            Assert.Equal(0, Player(game).Dublon);
            Assert.False(Player(game).IsDie);
        }

        [Fact]
        public void AStationChestGrowsForCoinsThenRightAfterTheYesOffersAVideo()
        {
            using var game = TestGame.Start();
            Player(game).Dublon = 30;
            var chest = OpenStation(game, "Chest").StorageInput;
            game.Game.Frame();
            // The chest panel alone is checked, so the price of another panel on screen cannot
            // satisfy the assertion.
            Assert.Contains("_cost: \"10\"", ChestPanel(game));

            game.Game.Tap("UIChestPanelExtendable._buyButton");
            game.Game.Tap("YesNoPopup._yesButton");
            // The coin purchase grows the chest to 12 cells, takes the 10 shown, and removes the
            // price from the panel.
            Assert.Equal(12, chest.Cells.Length);
            Assert.Equal(20, Player(game).Dublon);
            Assert.DoesNotContain("_cost", ChestPanel(game));

            game.Game.Tap("UIChestPanelExtendable._videoButton");
            game.Game.Tap("YesNoPopup._yesButton");
            // The video purchase grows the chest to 16 cells without taking coins, after which no
            // enabled buy button remains on the panel.
            Assert.Equal(16, chest.Cells.Length);
            Assert.Equal(20, Player(game).Dublon);
            Assert.DoesNotContain("Button:  [button]", ChestPanel(game));
        }

        private static string ChestPanel(TestGame game)
        {
            // The screen dump is split on "\n[" and the chunk starting with the panel name is
            // returned; First throws if the panel is not on screen.
            return game.Game.Screen().Split("\n[").First(v => v.StartsWith("UIChestPanelExtendable]"));
        }
}
}

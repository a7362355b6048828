/*
 * Exercises the HUD and the player systems behind it through a fully started game. Each test
 * resolves services from TestGame, fires signals or drives UI fields named "Panel._field" with
 * Tap, Hold and Stick, and moves time forward with Wait or Frame. It then inspects the text dump
 * from Screen, container counts, statistics entries or the saved player data. Restart reloads the
 * game in the middle of a test, so assertions made after it check what survived in saved data. The
 * private helpers near the end share lookups for containers, cells, analytics counts and for
 * holding an item.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Adrvertise;
using Containers.Controllers;
using Containers.Models;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Map;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Raft.Tests
{
    public class HudTests
    {
        // Job 1: HUD and activities.

        [Fact]
        public void TheHudShowsAtTheStart()
        {
            using var game = TestGame.Start();

            var screen = game.Game.Screen();

            Assert.Contains("[UIHudControlsPanel]", screen);
            Assert.Contains("[UIHudDamagePanel]", screen);
            Assert.Contains("[UIHudBeltPanel]", screen);
            Assert.Contains("[UIHudStatusBar]", screen);
        }

        [Theory]
        [InlineData("_pauseButton", "[UIPauseWindow]")]
        [InlineData("_backpackButton", "[UIBackpackWindow]")]
        [InlineData("_mapButton", "[UIMapWindowInterface]")]
        public void AHudButtonOpensItsWindow(string button, string window)
        {
            using var game = TestGame.Start();

            // Buttons are addressed by the panel type name plus the serialized field name, so
            // renaming a field breaks this path.
            game.Game.Tap("UIHudControlsPanel." + button);

            Assert.Contains(window, game.Game.Screen());
        }

        [Fact]
        public void TheBackKeyOpensTheExitWindowOnlyOnTheBareHud()
        {
            using var game = TestGame.Start();

            game.Game.Tap("UIHudControlsPanel._mapButton");
            game.Game.Back();
            var overMap = game.Game.Screen();
            game.Game.Tap("UIMapWindowInterface._close");
            game.Game.Back();

            // The screen is captured while the map is still open, and the back key must not open
            // the exit window on top of it. After the map closes, the same key does open it.
            Assert.DoesNotContain("[UIExitFromGameView]", overMap);
            Assert.Contains("[UIExitFromGameView]", game.Game.Screen());
        }

        [Fact]
        public void OnAnIslandTheHomeButtonOpensTheWayBackOnceTheTutorialIsDone()
        {
            using var game = TestGame.Start();
            // Setting the tutorial index and then restarting makes the game load with that saved
            // tutorial state.
            game.Resolve<Acme.Cloud.DataService.Interfaces.IDataService>().SetInt(Quests.TutorialManager.AWAIT_INDEX, -2);
            game.Restart();
            game.Resolve<MovementController>().SetPosition(new Vector3(400, 0, 0));
            // One frame lets the HUD react to the new position before the snapshot is taken; the
            // island HUD hides the map button.
            game.Game.Frame();
            var hud = game.Game.Screen();

            game.Game.Tap("UIHudControlsPanel._homeButton");

            Assert.DoesNotContain("_mapButton", hud);
            Assert.Contains("_header: \"Back to the raft\"", game.Game.Screen());
        }

        [Fact]
        public void TheActionButtonDrinksTheHeldItemUpToAFullThirst()
        {
            using var game = TestGame.Start();
            game.Resolve<PlayerStatus>().Thirst.SetValue(80);
            HoldOnBelt(game, "QuestBottle", 2);

            // Thirst starts at 80 and ends capped at 100, and exactly one of the two bottles is
            // consumed.
            game.Game.Tap("UIHudControlsPanel._actionButton");

            Assert.Equal(100, game.Resolve<PlayerStatus>().Thirst.Value);
            Assert.Equal(1, Belt(game).Count("QuestBottle"));
        }

        [Fact]
        public void NothingIsDrunkWhileThePauseWindowIsOpen()
        {
            using var game = TestGame.Start();
            game.Resolve<PlayerStatus>().Thirst.SetValue(0);
            HoldOnBelt(game, "QuestBottle", 2);
            game.Game.Tap("UIHudControlsPanel._pauseButton");

            game.Game.Tap("UIHudControlsPanel._actionButton");
            var paused = game.Resolve<PlayerStatus>().Thirst.Value;
            // While paused the tap changes nothing. After resuming, one bottle raises thirst from
            // 0 to 30.
            game.Game.Tap("UIPauseWindow._resumeButton");
            game.Game.Tap("UIHudControlsPanel._actionButton");

            Assert.Equal(0, paused);
            Assert.Equal(30, game.Resolve<PlayerStatus>().Thirst.Value);
        }

        // Job 2: movement.

        [Fact]
        public void TheStickWalksThePlayerOffTheRaftIntoTheWater()
        {
            using var game = TestGame.Start();

            game.Game.Stick("UIHudControlsPanel._joystickMove", 0, 1, 3);

            // Going past z = 3 leaves the raft. In the water the belt disappears from the screen
            // dump, and the swim-distance statistic records at least one unit.
            Assert.True(game.Resolve<Movement>().Position.z > 3);
            Assert.DoesNotContain("_belt:", game.Game.Screen());
            Assert.True(game.Resolve<StatisticsManager>().GetEntry("player.swimDistance").Total >= 1);
        }

        [Fact]
        public void ThePlayerDoesNotWalkWhileAWindowIsOpen()
        {
            using var game = TestGame.Start();
            game.Game.Tap("UIHudControlsPanel._pauseButton");

            game.Game.Stick("UIHudControlsPanel._joystickMove", 0, 1, 1);

            Assert.Equal(Vector3.zero, game.Resolve<Movement>().Position);
        }

        [Fact]
        public void OnALadderTheStickClimbs()
        {
            using var game = TestGame.Start();
            new GameObject("Ladder").AddComponent<LadderController>();
            // The ladder is entered by sending a trigger message with the player's collider. After
            // that, pushing the stick forward raises y while z stays 0.
            Engine.Send("OnTriggerEnter", game.Resolve<Movement>().GetComponent<Collider>());

            game.Game.Stick("UIHudControlsPanel._joystickMove", 0, 1, 1);

            Assert.True(game.Resolve<Movement>().Position.y > 1);
            Assert.Equal(0, game.Resolve<Movement>().Position.z);
        }

        [Fact]
        public void TheLookPadPansTheMap()
        {
            using var game = TestGame.Start();

            game.Game.Stick("UIHudControlsPanel._joystickLook", 1, 0, 1);

            // The look pad moves the Dummy object, which the test name treats as the map view.
            Assert.True(game.Resolve<Dummy>().transform.position.z > 0);
        }

        // Job 3: item intake.

        [Fact]
        public void AnAddedItemLandsInTheBackpackAndCoinsInTheWallet()
        {
            using var game = TestGame.Start();

            game.Resolve<AddItem>().Fire("Wood", 5);
            // Dublon is routed to the wallet field of the player data, not into the backpack.
            game.Resolve<AddItem>().Fire("Dublon", 7);

            Assert.Equal(5, Backpack(game).Count("Wood"));
            Assert.Equal(7, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
        }

        [Fact]
        public void AGroupThatDoesNotFitIsBufferedAndItsCoinsArePaidOnce()
        {
            using var game = TestGame.Start();
            game.Resolve<PlayerManager>().GetPlayerJson().Dublon = 10;
            // 240 wood fills the backpack, so the group that follows cannot fit and brings up the
            // not-enough-space popup.
            game.Resolve<AddItem>().Fire("Wood", 240);

            game.Resolve<AddItemGroup>().Fire(new InventoryObserver.Data
            {
                Cells = new[] { Cell(game, "Dublon", 5), Cell(game, "Rope", 3) },
                OnSpaceEnough = () => { }
            });
            // The popup appears only after a short delay, hence the 0.1-second wait before the
            // screen is captured.
            game.Game.Wait(0.1f);
            var popup = game.Game.Screen();
            game.Game.Tap("UINotEnoughSpacePopup._extendButton");

            Assert.Contains("[UINotEnoughSpacePopup]", popup);
            Assert.Equal(5, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.Equal(3, Backpack(game).Count("Rope"));
            // The coins in the group are never stored as backpack items. The expected wallet of 5
            // after starting at 10 reflects both the extend action and a single payment of the
            // group's 5 coins.
            Assert.Equal(0, Backpack(game).Count("Dublon"));
        }

        [Fact]
        public void TheHookCatchesAFloatingBarrelAndIsPulledBackWithIt()
        {
            using var game = TestGame.Start();
            HoldOnBelt(game, "Hook", 1);

            game.Game.Hold("UIHudControlsPanel._actionButton", 0.2f);
            // A short hold casts the hook, and the two-second wait lets it reach the barrel, which
            // is reparented under the hook clone.
            game.Game.Wait(2);
            var caught = GameObject.Find("Barrel").transform.parent.name;
            // A long hold reels the hook back. The barrel is destroyed and pays out 2 wood, 1 rope
            // and 5 experience, and the wood is also counted in statistics.
            game.Game.Hold("UIHudControlsPanel._actionButton", 5);

            Assert.Equal("Hook(Clone)", caught);
            Assert.Null(GameObject.Find("Barrel"));
            Assert.Equal(2, Backpack(game).Count("Wood"));
            Assert.Equal(1, Backpack(game).Count("Rope"));
            Assert.Equal(2, game.Resolve<StatisticsManager>().GetEntry("resource.collected.Wood").Total);
            Assert.Equal(5, game.Resolve<PlayerManager>().GetPlayerJson().CurrentExpirience);
        }

        // Job 4: damage numbers.

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DamageShowsOnTheHud(bool withPosition)
        {
            using var game = TestGame.Start();

            if (withPosition)
            {
                game.Resolve<DamageWithPosition>().Fire("shark", 12, new Vector3(5, 0, 5));
            }
            else
            {
                game.Resolve<Damage>().Fire("shark", 12);
            }

            Assert.Contains("_amount: \"-12\"", game.Game.Screen());
        }

        // Hunger and thirst.

        [Theory]
        [InlineData("Hunger")]
        [InlineData("Thirst")]
        public void AnEmptyHungerOrThirstHurtsEachStepOnTheHud(string empty)
        {
            using var game = TestGame.Start();
            var status = game.Resolve<PlayerStatus>();
            var settings = game.Resolve<StatusesSettings>();
            (empty == "Hunger" ? status.Hunger : status.Thirst).SetValue(0);

            // Waiting one interval plus half a second allows exactly one damage tick, so health
            // drops once by settings.Damage.
            game.Game.Wait((empty == "Hunger" ? settings.HungerSeconds : settings.ThirstSeconds) + 0.5f);

            Assert.Contains("_amount: \"-" + settings.Damage + "\"", game.Game.Screen());
            Assert.Equal(status.Health.Max - settings.Damage, status.Health.Value);
        }

        [Fact]
        public void ANewPlayersFullHungerCountsDownThroughARestart()
        {
            using var game = TestGame.Start();
            var seconds = game.Resolve<StatusesSettings>().HungerSeconds;

            game.Game.Wait(seconds / 2);
            game.Restart();
            // The two halves add up to a full interval only if the countdown carries over the
            // restart, so hunger ends exactly one below its maximum.
            game.Game.Wait(seconds / 2 + 0.5f);

            var hunger = game.Resolve<PlayerStatus>().Hunger;
            Assert.Equal(hunger.Max - 1, hunger.Value);
        }

        [Fact]
        public void NothingIsLostWhileThePauseWindowIsOpen()
        {
            using var game = TestGame.Start();
            game.Game.Tap("UIHudControlsPanel._pauseButton");

            game.Game.Wait(game.Resolve<StatusesSettings>().HungerSeconds + 0.5f);

            Assert.True(game.Resolve<PlayerStatus>().Hunger.IsMaximum);
            Assert.True(game.Resolve<PlayerStatus>().Thirst.IsMaximum);
        }

        // Job 5: experience and level.

        [Fact]
        public void PassingALevelsThresholdRaisesTheLevelWithCarryOverAndIsSaved()
        {
            using var game = TestGame.Start();
            var levels = new List<int>();
            game.Resolve<LevelUp>().Listen((level, initial) => levels.Add(level));

            game.Resolve<AddExpirience>().Fire(30);
            // The fill after 30 experience is 0.6, which means 50 points reach the first level.
            var bar = Object.FindObjectOfType<UIHudStatusBar>().GetComponentInChildren<Image>().fillAmount;
            game.Resolve<AddExpirience>().Fire(30);
            var screen = game.Game.Screen();
            // The second 30 crosses 50 and leaves a carry-over of 10. The HUD shows level 2 while
            // the saved Level is 1, so the display is one higher than the stored value.
            game.Restart();

            Assert.Equal(0.6f, bar, 3);
            Assert.Equal(new[] { 1 }, levels);
            Assert.Contains("_level: \"2\"", screen);
            Assert.Equal(1, game.Resolve<PlayerManager>().GetPlayerJson().Level);
            Assert.Equal(10, game.Resolve<PlayerManager>().GetPlayerJson().CurrentExpirience);
        }

        [Theory]
        [InlineData(49, 0, 49)]
        [InlineData(50, 1, 0)]
        [InlineData(250, 2, 100)]
        [InlineData(10000, 6, 6850)]
        public void ExperienceChainsThroughLevelsUpToTheLast(int amount, int level, int left)
        {
            using var game = TestGame.Start();

            game.Resolve<AddExpirience>().Fire(amount);

            Assert.Equal(level, game.Resolve<PlayerManager>().GetPlayerJson().Level);
            Assert.Equal(left, game.Resolve<PlayerManager>().GetPlayerJson().CurrentExpirience);
        }

        // Job 6: analytics.

        [Fact]
        public void AOncePerInstallEventIsNotSentAgainAfterARestart()
        {
            using var game = TestGame.Start();

            game.Resolve<AddExpirience>().Fire(750);
            var first = Sent(game, "tracking_level_up_5");
            // 750 experience reaches level 5 and sends its event once. The sent flag survives the
            // restart, so calling UpLevel(5) directly sends nothing more.
            game.Restart();
            game.Resolve<AnalyticsRaft>().UpLevel(5);

            Assert.Equal(1, first);
            Assert.Equal(0, Sent(game, "tracking_level_up_5"));
        }

        [Theory]
        [InlineData("[Raft] Error repeated listen", "[Raft]", "Error repeated listen")]
        [InlineData("[Raft]", "[Raft]", "")]
        [InlineData("no tag", "no tag", "")]
        public void AnErrorLogBecomesAnAnalyticsEvent(string message, string key, string value)
        {
            using var game = TestGame.Start();

            Debug.LogError(message);

            var sent = game.Resolve<AnalyticsManager>().Events.Last(e => e.Name == "debug.log.error");
            Assert.Equal(value, sent.Parameters[key]);
        }

        private static StackContainer Belt(TestGame game)
        {
            // The belt and the backpack are the same container type, told apart by their binding
            // ids "Belt" and "Backpack".
            return game.Game.Container.ResolveId<StackContainer>("Belt");
        }

        private static StackContainer Backpack(TestGame game)
        {
            return game.Game.Container.ResolveId<StackContainer>("Backpack");
        }

        private static Cell Cell(TestGame game, string uid, int quantity)
        {
            // Items resolves the item definition for the uid, so the cell carries a real thing
            // rather than a bare name.
            return new Cell { Thing = game.Resolve<Items>().Get(uid), Quantity = quantity };
        }

        private static int Sent(TestGame game, string name)
        {
            return game.Resolve<AnalyticsManager>().Events.Count(e => e.Name == name);
        }

        /// <summary>An item crafted onto the belt, then its cell tapped on the HUD belt.</summary>
        internal static void HoldOnBelt(TestGame game, string uid, int quantity)
        {
            Belt(game).Put(new ThingType(uid), quantity);
            // Tapping the first cell assumes the item just put on an empty belt lands in slot 0.
            Object.FindObjectOfType<UIHudBeltPanel>().GetComponentInChildren<UIDragContainerDisplay>().Cells[0]
                .GetComponentInChildren<Button>().onClick.Invoke();
            // One frame lets the selection of the held item take effect before the caller acts on
            // it.
            game.Game.Frame();
        }
    }
}

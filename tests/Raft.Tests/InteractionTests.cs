/*
 * Drives the game's interaction flows through a TestGame harness: objects a quest turns on and the
 * player meets with the HUD action button, handing backpack items over into slots, purchases that
 * cover what is short, exchanges, and the local pushes scheduled on pause. Small helpers wrap the
 * steps the tests repeat. Meet enables an object and taps the action button, Put and Count fill
 * and read the backpack, Top names the window opened last, and HandOver drags a backpack cell onto
 * a slot. The push tests clear EditorBridge.Calls just before the action under test, so only the
 * calls that action causes are checked.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Containers.Controllers;
using DefaultNamespace;
using Extentons.Bridge;
using InteractionObjects;
using Push.Local;
using Survival.GlobalMap;
using Survival.Islands.Data;
using Survival.Windows;
using Things.Models;
using Construct.Controllers;
using Survival.Signals;
using UnityEngine;
using Xunit;

namespace Raft.Tests
{
    public class InteractionTests
    {
        /// <summary>A quest turns the object on (QuestManager fires InteractionEnable); the action button reaches it.</summary>
        private static void Meet(TestGame game, string uid)
        {
            game.Resolve<InteractionObjectsInstaller.InteractionEnable>().Fire(uid);
            game.Game.Frame();
            game.Game.Tap("UIHudControlsPanel._actionButton");
        }

        /// <summary>
        /// Puts items straight into the container bound under the id "Backpack", with no pickup
        /// flow.
        /// </summary>
        private static void Put(TestGame game, string uid, int quantity)
        {
            game.Game.Container.ResolveId<StackContainer>("Backpack").Put(new ThingType(uid), quantity);
        }

        private static int Count(TestGame game, string uid)
        {
            return game.Resolve<StackContainer>().Count(new ThingType(uid));
        }

        private static string Top(TestGame game)
        {
            // Yields null when no window is open, which the tests use to check that every window
            // has closed.
            return game.Resolve<WindowsController>().Opened.LastOrDefault()?.View.GetType().Name;
        }

        /// <summary>The player drags an item from a backpack cell onto a slot of the hand-over panel.</summary>
        private static void HandOver(TestGame game, int backpackCell, int slot)
        {
            game.Game.Drag("UIInventoryInfoPanelNEW._itemsRight", backpackCell, "UIInteractionWithItem._inventory", slot);
        }

        [Fact]
        public void TheFirstQuestTurnsTheObjectsOnAndTheGiverHandsOverItsItems()
        {
            using var game = TestGame.Start();
            // The 4.5-second wait gives the opening quest time to turn its objects on before the
            // action button is tapped.
            game.Game.Wait(4.5f);

            game.Game.Tap("UIHudControlsPanel._actionButton");
            Assert.Contains("_texts[0]: \"Wood x8\"", game.Game.Screen());
            game.Game.Tap("UIDropContainerPanel._actionButton");

            Assert.Equal("UIQuestsWindow", Top(game));
            // The drop container hands over 8 Wood, 1 Rope and 3 Plastic, read in that order.
            Assert.Equal(new[] { 8, 1, 3 }, new[] { Count(game, "Wood"), Count(game, "Rope"), Count(game, "Plastic") });
            game.Game.Tap("UIHudControlsPanel._actionButton");
            Assert.Contains("_name: \"Stranger\"", game.Game.Screen());
        }

        [Fact]
        public void HandingOverFillsTheSlotsAsksForWhatIsShortThenTakesTheItemsGivesBackTheRestAndFreesTheAction()
        {
            using var game = TestGame.Start();
            // The drags below rely on the order of these puts: cell 0 holds Wood, cell 1 Plastic
            // and cell 2 Rope.
            Put(game, "Wood", 8);
            Put(game, "Plastic", 1);
            Put(game, "Rope", 1);
            // Trader is enabled as well, so once Stranger's action is freed the action button
            // reaches Trader, which the end of the test checks.
            game.Resolve<InteractionObjectsInstaller.InteractionEnable>().Fire("Trader");

            Meet(game, "Stranger");
            Assert.Contains("_inventory: \"\" \"\" [button]", game.Game.Screen());
            Assert.Contains("_itemsName[1]: \"Rope\"", game.Game.Screen());

            HandOver(game, 0, 0);
            // Plastic dropped on slot 1, which asks for Rope, opens NoHaveItemView naming Rope.
            HandOver(game, 1, 1);
            Assert.Equal("NoHaveItemView", Top(game));
            Assert.Contains("_slotForNames[1]: \"Rope\"", game.Game.Screen());

            game.Game.Tap("NoHaveItemView._onCloseButtons[0]");
            HandOver(game, 2, 1);

            Assert.Null(Top(game));
            // Worked numbers: 8 Wood, 1 Plastic and 1 Rope go in, the hand-over keeps 5 Wood and
            // the Rope, and the Plastic comes back, leaving 3, 0 and 1.
            Assert.Equal(new[] { 3, 0, 1 }, new[] { Count(game, "Wood"), Count(game, "Rope"), Count(game, "Plastic") });
            game.Game.Tap("UIHudControlsPanel._actionButton");
            Assert.Contains("_name: \"Trader\"", game.Game.Screen());
        }

        [Fact]
        public void OneItemKindInEverySlotAsksForWhatIsShort()
        {
            using var game = TestGame.Start();
            // 25 Wood is expected to take up more than one backpack cell, so cells 0 and 1 both
            // hold Wood and the second drag again lands on the slot that wants Rope.
            Put(game, "Wood", 25);

            Meet(game, "Stranger");
            HandOver(game, 0, 0);
            HandOver(game, 1, 1);

            Assert.Equal("NoHaveItemView", Top(game));
            Assert.Contains("_slotForNames[1]: \"Rope\"", game.Game.Screen());
        }

        [Fact]
        public void UnderRuleTakeShortItemsShowRedAndThePurchaseCoversThem()
        {
            using var game = TestGame.Start();
            Put(game, "Wood", 3);
            Put(game, "Plastic", 3);

            Meet(game, "Trader");
            // The trader asks for Wood x3 and Plastic x4. With only 3 Plastic held, the Plastic
            // line is red, while the covered Wood line ends plainly.
            Assert.Contains("_texts[0]: \"Wood x3\"\n", game.Game.Screen());
            Assert.Contains("_texts[1]: \"Plastic x4\" (red)", game.Game.Screen());

            game.Game.Tap("UIDropContainerPanel._actionButton");
            game.Game.Tap("UIItemPurchseWithVideoPopup._videoButton");

            // Once the video purchase covers the missing Plastic, all 3 Wood and 3 Plastic are
            // taken and no window stays open.
            Assert.Null(Top(game));
            Assert.Equal(0, Count(game, "Wood") + Count(game, "Plastic"));
        }

        [Fact]
        public void TheExchangeTakesTheHaveItemsGivesTheOfferAndGoesBackOneWindow()
        {
            using var game = TestGame.Start();
            game.Game.Wait(4.5f);
            Put(game, "Plastic", 3);

            Meet(game, "UnknownContainer");
            Assert.Contains("_required: \"Plastic x3\"", game.Game.Screen());
            game.Game.Tap("UIUnknownContainer._onTakeAll");

            // Taking all closes the exchange, so the quests window opened earlier is on top again.
            Assert.Equal("UIQuestsWindow", Top(game));
            Assert.Equal(0, Count(game, "Plastic"));
            Assert.Equal(1, Count(game, "Hammer"));
        }

        [Fact]
        public void PausingSchedulesTheStudyTripAndFreeCoinsPushesAndResumingCancelsThem()
        {
            using var game = TestGame.Start();
            // Starts a study of the recipe in slot 3 and a trip to island (1, 1), so pausing has
            // both to schedule pushes for.
            game.Resolve<WindowsController>().Window<CraftingStudiedManager, string>().Fire(string.Empty);
            game.Game.Frame();
            game.Game.Tap("UICraftRecipesStudiedPanel._slots[3]");
            game.Game.Wait(0.2f);
            game.Game.Tap("UICraftStudiedInfoPanel._studyButton");
            game.Resolve<JourneyManager>().MoveToIsland(new Index(1, 1));
            // Clearing here drops the calls made during setup, so only the pause's calls are
            // counted.
            EditorBridge.Calls.Clear();

            game.Game.Pause(true);

            var pushes = EditorBridge.Calls.Where(c => c.Method == "StartPush").ToList();
            // Twelve StartPush calls are expected: ids 110 and 113, then 114 through 123 in order.
            // The first carries the research text as its fourth argument, and the second must have
            // a second argument between 55 and 60.
            Assert.Equal(new[] { 110, 113 }.Concat(Enumerable.Range(114, 10)), pushes.Select(c => (int) c.Args[0]));
            Assert.Equal("Hook - research is done", pushes[0].Args[3]);
            Assert.InRange((long) pushes[1].Args[1], 55, 60);
            EditorBridge.Calls.Clear();

            game.Game.Pause(false);

            Assert.All(EditorBridge.Calls, c => Assert.Equal("StopPush", c.Method));
            // Resuming sends only StopPush calls, one for each id from 100 through 125, 26 in all,
            // which is more ids than were started.
            Assert.Equal(Enumerable.Range(100, 26), EditorBridge.Calls.Select(c => (int) c.Args[0]));
        }

        [Fact]
        public void PausingSchedulesAPushForACookingStation()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Fish" }, 1);
            // A foundation goes down first and the bonfire goes on the same spot at z 0.5. The
            // Fish put in the backpack is there for the cooking started below.
            foreach (var (uid, z) in new[] { ("WoodenFoundation", 0.5f), ("Bonfire", 0.5f) })
            {
                var construction = game.Resolve<Constructions>().Find(uid);
                game.Resolve<Builder>().Create(construction, construction.Placement, new Vector3(0, 0, z), Quaternion.identity);
            }
            game.Game.Click("Bonfire(Clone)");
            game.Game.Tap("UIRecipesUpgradablePanel._slots[0]");
            game.Game.Tap("UIStationUpgradablePanel._cookButton");
            EditorBridge.Calls.Clear();

            game.Game.Pause(true);

            var push = EditorBridge.Calls.First(c => c.Method == "StartPush");
            // Arguments 0, 2 and 3 are checked as id 100, the station name and the message.
            // Argument 1 only has to fall between 1 and 30.
            Assert.Equal(new object[] { 100, "Bonfire", "Your meal is ready" }, new[] { push.Args[0], push.Args[2], push.Args[3] });
            Assert.InRange((long) push.Args[1], 1, 30);
        }

        [Fact]
        public void APauseWhileAnAdPlaysSchedulesNoPushAndTheReturnClearsTheAdFlag()
        {
            using var game = TestGame.Start();
            var advertise = game.Resolve<AdvertiseShow>();
            // Set by hand so the pause happens as if an ad were playing.
            advertise.IsAdvertiseShowNow = true;
            EditorBridge.Calls.Clear();

            game.Game.Pause(true);
            Assert.DoesNotContain(EditorBridge.Calls, c => c.Method == "StartPush");
            game.Game.Pause(false);

            Assert.False(advertise.IsAdvertiseShowNow);
        }

        [Fact]
        public void ARandomPushInTheHourReachesTheBridgeWithItsText()
        {
            using var game = TestGame.Start();
            var settings = game.Resolve<LocalPushManager.Settings>();
            // The settings are changed on the resolved instance before the call, with hours 0
            // through 23 and one push, so the call below is expected to make exactly one bridge
            // call.
            settings.MinHour = 0;
            settings.MaxHour = 23;
            settings.PushCount = 1;
            EditorBridge.Calls.Clear();

            game.Resolve<LocalPushManager>().CreateRandomPushInHour(LocalPushIDs.YellowVsPlant, 12);

            var call = Assert.Single(EditorBridge.Calls);
            Assert.Equal("StartPushInTime", call.Method);
            var text = game.Resolve<LocalizationManager>().Get("LocalPush", "0");
            // Expected arguments: id 125, hour 12, the title "Raft", and the text localized under
            // table "LocalPush" with key "0".
            Assert.Equal(new object[] { 125, 12, "Raft", text }, call.Args);
        }
    }
}

/*
 * Checks the global map and its islands. It covers which anchors, regions and islands are open,
 * how visits and quests open more of them and survive a restart, what the map window shows,
 * sailing to anchors and islands with their costs and timers, how an island is laid out, the
 * requirement and need popups, and the main chest's prize box. The tests read state through
 * AvailablePlacesManager and the screen dump from game.Game.Screen(), and they act by tapping
 * named widgets. Helpers at the end feed the player, land on an island, list the HUD marker
 * buttons and cut the main box's text out of the dump.
 */
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Construct.Controllers;
using Containers.Controllers;
using Observer;
using Observer.Models;
using Quests;
using Survival.Ai.Enemy.Models;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.Managers;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Raft.Tests
{
    public class IslandsTests
    {
        [Fact]
        public void MapPlacesOpenAtTheStartGrowOnAVisitAndAQuestStartAndAreLoadedAtTheNextStart()
        {
            using var game = TestGame.Start();
            var places = game.Resolve<AvailablePlacesManager>();
            // At the start only anchor 1 is known, region 1 is open and region 2 is closed.
            // Islands (0, 1) and (1, 1) are open, while (1, 2) is not.
            Assert.Equal(new[] { 1 }, places.Places.Anchors.Select(a => a.Index));
            Assert.Equal(new[] { "1:True", "2:False" }, places.Places.Regions.Select(r => r.Index + ":" + r.Open));
            Assert.True(places.IslandIsOpen(new Index(0, 1)) && places.IslandIsOpen(new Index(1, 1)));
            Assert.False(places.IslandIsOpen(new Index(1, 2)));

            // Both the anchor visit and the quest start happen before Restart, so the checks after
            // it test what was saved and loaded again.
            places.VisitAnchor(1);
            game.Resolve<TutorialQuestStart>().Fire("Quest8.0");

            game.Restart();
            // Resolved again so the checks read from the restarted game, not from the manager
            // fetched before it.
            places = game.Resolve<AvailablePlacesManager>();
            Assert.Equal(new[] { 1, 2 }, places.Places.Anchors.Select(a => a.Index));
            Assert.True(places.IslandIsOpen(new Index(1, 2)));
        }

        [Fact]
        public void VisitingAnAnchorOpensItsRegionAndItsIslandsAndMovesTheRaftThere()
        {
            using var game = TestGame.Start();
            var places = game.Resolve<AvailablePlacesManager>();
            places.VisitAnchor(1);

            // Visiting anchor 2 after anchor 1 makes 2 the current anchor, adds anchor 3 to the
            // known list, and opens region 2 together with island (1, 2).
            places.VisitAnchor(2);

            Assert.Equal(2, places.Places.Anchor);
            Assert.Equal(new[] { 1, 2, 3 }, places.Places.Anchors.Select(a => a.Index));
            Assert.Contains(2, places.Places.GetOpenRegions());
            Assert.True(places.IslandIsOpen(new Index(1, 2)));
        }

        [Fact]
        public void TheMapShowsTheOpenIslandsCloudsAnchorsAndTheTokenAndAClosedIslandSaysSo()
        {
            using var game = TestGame.Start();

            game.Resolve<WindowsController>().Window<MapWindowInterfaceManager>().Fire();

            var screen = game.Game.Screen();
            Assert.Contains("[UIMapWindowInterface]", screen);
            // Open Island1.1 shows map_small and closed Island1.2 shows "-", yet both take clicks.
            // Only Cloud2 shows, matching region 1 open and region 2 closed.
            Assert.Contains("Island1.1: map_small (5, -5) [click]", screen);
            Assert.Contains("Island1.2: - (13, 4) [click]", screen);
            Assert.Contains("Cloud2", screen);
            Assert.DoesNotContain("Cloud1", screen);
            Assert.Contains("Anchor1: anchor_open", screen);
            Assert.Contains("Anchor2: anchor_closed", screen);
            Assert.Contains("RaftToken: - (-5, 0)", screen);
            Assert.DoesNotContain("NoIslandYet", screen);

            // Clicking the closed island shows NoIslandYet at that island's position, (13, 4). The
            // message is gone 2 seconds later.
            game.Game.Click("Island1.2");

            Assert.Contains("NoIslandYet: - (13, 4)", game.Game.Screen());
            game.Game.Wait(2);
            Assert.DoesNotContain("NoIslandYet", game.Game.Screen());
        }

        [Fact]
        public void SailingToAnAnchorMovesTheTokenClosesTheMapAndFindsTheAnchorsIslandsAfterTheTrip()
        {
            using var game = TestGame.Start();
            game.Resolve<WindowsController>().Window<MapWindowInterfaceManager>().Fire();

            game.Game.Click("Anchor1");

            var popup = game.Game.Screen();
            Assert.Contains("_description: \"HOME WATERS\"", popup);
            // The trip time of 00:01:00 equals the 60 seconds waited below before the token
            // arrives.
            Assert.Contains("_time: \"00:01:00\"", popup);
            game.Game.Tap("AnchorSwimWindow._ok");

            var screen = game.Game.Screen();
            Assert.DoesNotContain("AnchorSwimWindow", screen);
            Assert.DoesNotContain("UIMapWindowInterface", screen);
            // The raft is still under way, so the tutorial island's marker is not there yet, even
            // though anchor 2 is already known.
            Assert.False(Marked(game, "Tutorialisland"));
            Assert.Equal(new[] { 1, 2 }, game.Resolve<AvailablePlacesManager>().Places.Anchors.Select(a => a.Index));

            game.Game.Wait(60);
            Assert.True(Marked(game, "Tutorialisland"));
            game.Resolve<WindowsController>().Window<MapWindowInterfaceManager>().Fire();
            screen = game.Game.Screen();
            // After the trip the token sits at (0, 0) instead of (-5, 0), and anchor 2 shows as
            // open.
            Assert.Contains("RaftToken: - (0, 0)", screen);
            Assert.Contains("Anchor2: anchor_open", screen);
        }

        [Fact]
        public void AnIslandIsBuiltOnItsCircleByItsMapDirectionWithItsChestsEnemiesAndTrash()
        {
            using var game = TestGame.Start();
            var fabric = game.Resolve<IslandsFabric>();

            // Island (1, 1) is placed at (282.84, 0, -282.84). That is 400 units from the origin,
            // since 282.84 × √2 ≈ 400, the same distance as the tutorial island at (0, 0, 400).
            var model = fabric.CreateIsland(new Index(1, 1), () => { }).GetModel();

            Assert.Equal("(282.84, 0.00, -282.84)", model.Position.ToString());
            // Expected layout: two chests with the main one first, one Crab at place 0, and Barrel
            // or Box trash on two distinct places.
            Assert.Equal(2, model.Containers.Count);
            Assert.Equal(DropContainers.Type.Main, model.Containers[0].Container.Type);
            Assert.Equal("Crab:0", string.Join(",", model.Enemies.Select(e => e.Uid + ":" + e.Place)));
            Assert.Equal(2, model.Trash.Select(t => t.Place).Distinct().Count());
            Assert.All(model.Trash, t => Assert.Contains(t.Uid, new[] { "Barrel", "Box" }));

            var tutorial = fabric.CreateTutorialIsland(() => { }).GetModel();

            Assert.Equal("(0.00, 0.00, 400.00)", tutorial.Position.ToString());
            // The tutorial island's chests are compared by their object names.
            Assert.Equal(new[] { "Open chest 1", "Open chest 2", "Open chest 4" }, tutorial.Containers.Select(c => c.Container.name));
        }

        [Fact]
        public void SailingToAnIslandPaysItsCostRunsTheBoatUnderItsTimerAndLandsThePlayer()
        {
            using var game = TestGame.Start();
            // Feed sets hunger and thirst to 50. The trip costs 5 food and 5 water, so both read
            // 45 once sailing starts.
            var player = Feed(game);
            var landed = false;
            // The listener leaves landed true only when the signal reports arriving on the
            // tutorial island.
            game.Resolve<Quests.Signals.PlayerOnIsland>().Listen((on, index) => landed = on && index.IsTutorial());

            game.Game.Tap("UIHudMarkerView.Tutorialisland");
            var popup = game.Game.Screen();
            Assert.Contains("_description: \"SANDBANK\"", popup);
            Assert.Contains("_time: \"00:00:30\"", popup);
            Assert.Contains("_trophies[3]: <", popup);
            Assert.Contains("_water: \"5\"", popup);
            Assert.Contains("_food: \"5\"", popup);
            game.Game.Tap("SwimToIslandWindow._ok");
            // One second after setting out, the 30-second timer reads 00:29. Thirty more seconds
            // end the trip, the window closes and the island's visit count becomes 1.
            game.Game.Wait(1);

            Assert.Equal(45, player.Hunger.Value);
            Assert.Equal(45, player.Thirst.Value);
            var screen = game.Game.Screen();
            Assert.DoesNotContain("SwimToIslandWindow", screen);
            Assert.Contains("[SwimIslandWindow]", screen);
            Assert.Contains("_time: \"00:29\"", screen);
            Assert.True(landed);
            game.Game.Wait(30);

            Assert.DoesNotContain("SwimIslandWindow", game.Game.Screen());
            Assert.Equal(1, game.Resolve<AvailablePlacesManager>().Places.Islands.First(i => i.Island.IsTutorial()).VisitCount);
        }

        [Fact]
        public void AHungryPlayerIsOfferedTheTripsFoodAndWaterBeforeSailing()
        {
            using var game = TestGame.Start();
            // With hunger and thirst at 0 the trip's cost cannot be paid, so ok opens the purchase
            // popup instead of sailing.
            game.Resolve<PlayerStatus>().Hunger.SetValue(0);
            game.Resolve<PlayerStatus>().Thirst.SetValue(0);
            game.Game.Tap("UIHudMarkerView.Tutorialisland");

            game.Game.Tap("SwimToIslandWindow._ok");
            Assert.Contains("[UIItemPurchseWithVideoPopup]", game.Game.Screen());
            Assert.DoesNotContain("SwimIslandWindow", game.Game.Screen());
            game.Game.Tap("UIItemPurchseWithVideoPopup._videoButton");
            game.Game.Wait(1);

            Assert.Contains("[SwimIslandWindow]", game.Game.Screen());
            // The video purchase lets the trip start, and hunger still reads 0 afterwards.
            Assert.Equal(0, game.Resolve<PlayerStatus>().Hunger.Value);
        }

        [Fact]
        public void AfterTheTutorialTheBoatMarkerOnALandedIslandTakesThePlayerBackToTheRaft()
        {
            using var game = TestGame.Start();
            Feed(game);
            // Marks the tutorial done in the loaded data. No boat marker is expected before the
            // trip.
            game.Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            Assert.DoesNotContain(Markers(game), b => b.name.StartsWith("Boat"));
            game.Game.Tap("UIHudMarkerView.Tutorialisland");
            game.Game.Tap("SwimToIslandWindow._ok");
            // 31 seconds cover the 30-second trip plus one.
            game.Game.Wait(31);

            var boat = Markers(game).Single(b => b.name.StartsWith("Boat")).name;
            game.Game.Tap("UIHudMarkerView." + boat);
            Assert.Contains("_header: \"Back to the raft\"", game.Game.Screen());
            game.Game.Tap("YesNoPopup._yesButton");

            // Yes brings the player back to the origin, removes the boat marker and shows the
            // island's marker again.
            Assert.Equal(Vector3.zero, game.Resolve<MovementController>().GetPosition());
            Assert.DoesNotContain(Markers(game), b => b.name.StartsWith("Boat"));
            Assert.Contains(Markers(game), b => b.name == "Tutorialisland");
        }

        [Theory]
        [InlineData("_freeAcc", false, 5)]
        [InlineData("_videoAcc", false, 5)]
        [InlineData("_coinsAcc", true, 4)]
        public void TheBoatRideIsSpedUpForFreeInTheTutorialByVideoOrForCoins(string button, bool tutorialDone, int coinsLeft)
        {
            using var game = TestGame.Start();
            // The TutorialDone observer is cast to Observable<bool> so it can be set. The cast
            // throws if the observer has another type.
            Feed(game);
            ((Observable<bool>)game.Resolve<ObserverManager>().GetObserver<bool>("TutorialDone")).SetValue(tutorialDone);
            // Worked numbers: starting from 5 coins, the free and video speed-ups leave 5. After
            // the tutorial the coin button shows cost 1 and leaves 4.
            game.Resolve<PlayerManager>().GetPlayerJson().Dublon = 5;
            game.Game.Tap("UIHudMarkerView.Tutorialisland");
            game.Game.Tap("SwimToIslandWindow._ok");
            game.Game.Wait(1);
            // The cost text is expected only when the tutorial is done.
            Assert.Equal(tutorialDone, game.Game.Screen().Contains("_textCost: \"1\""));

            game.Game.Tap("SwimIslandWindow." + button);
            game.Game.Wait(1);

            Assert.DoesNotContain("SwimIslandWindow", game.Game.Screen());
            Assert.Equal(1, game.Resolve<AvailablePlacesManager>().Places.Islands.First(i => i.Island.IsTutorial()).VisitCount);
            Assert.Equal(coinsLeft, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
        }

        [Theory]
        [InlineData(false, "IslandConditionsView")]
        [InlineData(true, "SwimToIslandWindow")]
        public void AnIslandWithUnmetRequirementsListsThemInsteadOfOfferingTheSail(bool hammer, string window)
        {
            using var game = TestGame.Start();
            // Without a Hammer, the first island marker opens IslandConditionsView listing one
            // Hammer. With a Hammer it opens the sail window, and the list is absent.
            if (hammer)
            {
                game.Resolve<StackContainer>().Put(new ThingType("Hammer"), 1);
            }

            var marker = Markers(game).First(b => b.name.StartsWith("Island"));
            game.Game.Tap("UIHudMarkerView." + marker.name);

            var screen = game.Game.Screen();
            Assert.Contains("[" + window + "]", screen);
            Assert.Equal(!hammer, screen.Contains("_placeForCells: <hammer> \"Hammer\" \"1\""));
        }
    
        [Fact]
        public void TheNeedWaterPopupLeadsToTheRainCatcherAndTheNoBoatPopupToCraftingTheBoat()
        {
            using var game = TestGame.Start();
            var rainCatcher = game.Resolve<Constructions>().Find("RainCatcher");
            // A rain catcher is built so the need-water popup has a station to send the player to.
            game.Resolve<Builder>().Create(rainCatcher, rainCatcher.Placement, new Vector3(0, 0, 1), Quaternion.identity);
            var windows = game.Resolve<WindowsController>();
            windows.Window<MapWindowInterfaceManager>().Fire();
            windows.Window<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model>()
                .Fire(new NeedWaterFoodWindowManager.Model { NeedWater = true, CloseParent = () => { } });
            Assert.Contains("_button: \"Rain catcher\"", game.Game.Screen());

            // Ok closes the map and makes the rain catcher the current station.
            game.Game.Tap("NeedWaterFoodWindow._ok");

            Assert.DoesNotContain("UIMapWindowInterface", game.Game.Screen());
            Assert.Equal("RainCatcher", game.Resolve<StationManager>().Current.Name);

            windows.Window<NoBoatWindowManager, string>().Fire("NoBoat");
            // Ok on the no-boat popup opens the crafting window.
            game.Game.Tap("NoBoatWindow._ok");

            Assert.Contains("[UICraftingWindow]", game.Game.Screen());
        }

        [Fact]
        public void DuringTheTutorialsAnchorQuestTheMapPulsesItsAnchorThoughNotOpenedBefore()
        {
            using var game = TestGame.Start();
            // Saving tutorial index 6 before Restart starts the tutorial at that step. After 4.3
            // seconds the quests window is up, and it is closed before the map button is tapped.
            game.Resolve<IDataService>().SetInt(TutorialManager.AWAIT_INDEX, 6);
            game.Restart();
            game.Game.Wait(4.3f);

            game.Game.Tap("UIQuestsWindow._closeButton");
            game.Game.Tap("UIHudControlsPanel._mapButton");

            // Anchor 1 pulses on the map even though it was never visited.
            Assert.Contains("PulseAnchor1: pulsing", game.Game.Screen());
        }

        [Fact]
        public void TheMainChestOfALandedIslandOpensTheMainBoxWhoseLastPrizeTakesTheChestAway()
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            // 19 coins is one short of the third opening's cost of 20.
            player.Dublon = 19;
            Land(game);
            Assert.Contains("MainChest(Clone): - (", game.Game.Screen());

            game.Game.Click("MainChest(Clone)");
            // Each prize line ends with its count in quotes. The three counts are captured so the
            // backpack can be checked later.
            var prizes = System.Text.RegularExpressions.Regex.Matches(game.Game.Screen(), "_prizes\\[[0-9]\\]: <[^>]+> <[^>]+> \"([0-9]+)\"");
            Assert.Equal(3, prizes.Count);
            game.Game.Tap("UIMainBoxOpenView._open"); // free
            game.Game.Tap("UIMainBoxPrizeOpen._againButton");
            game.Game.Tap("UIMainBoxOpenView._open"); // video
            game.Game.Tap("UIMainBoxPrizeOpen._againButton");
            Assert.Contains("_cost: \"20\"", game.Game.Screen());
            game.Game.Tap("UIMainBoxOpenView._open"); // too few coins
            // With 19 coins the paid opening does not go through, and the prizes are still shown.
            Assert.Contains("_prizes[0]", game.Game.Screen());
            // Raising the coins to 25 lets the paid opening go through, leaving 25 - 20 = 5.
            player.Dublon = 25;
            game.Game.Tap("UIMainBoxOpenView._open");
            game.Game.Tap("UIMainBoxOpenView._close[0]");

            Assert.Equal(5, player.Dublon);
            var backpack = game.Resolve<StackContainer>();
            // Hammer, Axe, Rope and Wood in the backpack add up to the prize counts plus the 1
            // Hammer that Land puts in.
            Assert.Equal(1 + prizes.Sum(m => int.Parse(m.Groups[1].Value)), new[] { "Hammer", "Axe", "Rope", "Wood" }.Sum(backpack.Count));
            Assert.DoesNotContain("MainChest", game.Game.Screen());
            game.Game.Tap("UIHudControlsPanel._backpackButton");
            Assert.Contains("[UIBackpackWindow]", game.Game.Screen()); // the player stands on the island
        }

        [Fact]
        public void AMainBoxClosedHalfwayKeepsItsPrizesAndStepForTheNextTapOnItsChestAfterTheNextLanding()
        {
            using var game = TestGame.Start();
            game.Resolve<Quests.TutorialManager>().GetJson().IsTutorialDone = true;
            Land(game);
            game.Game.Click("MainChest(Clone)");
            game.Game.Tap("UIMainBoxOpenView._open");
            game.Game.Tap("UIMainBoxPrizeOpen._againButton");
            // The box text after one opening has no cost line. It must match exactly when the
            // chest is opened again after the next landing.
            var box = MainBox(game);
            Assert.DoesNotContain("_cost", box);
            game.Game.Tap("UIMainBoxOpenView._close[0]");
            // Leaves by the boat marker and lands again. Only one MainChest may exist afterwards.
            game.Game.Tap("UIHudMarkerView." + Markers(game).Single(b => b.name.StartsWith("Boat")).name);
            game.Game.Tap("YesNoPopup._yesButton");
            Land(game);

            Assert.Single(System.Text.RegularExpressions.Regex.Matches(game.Game.Screen(), "MainChest\\(Clone\\)"));
            game.Game.Click("MainChest(Clone)");

            Assert.Equal(box, MainBox(game));
        }

        private static string MainBox(TestGame game)
        {
            // The dump starts each window with "[Name]" on a new line. Splitting at "\n[" leaves
            // that window's part beginning "UIMainBoxOpenView]", and First throws if the window is
            // not open.
            return game.Game.Screen().Split("\n[").First(v => v.StartsWith("UIMainBoxOpenView]"));
        }

        /// <summary>Sails to the island past the tutorial one, with the hammer it asks for, and lands.</summary>
        private static void Land(TestGame game)
        {
            Feed(game);
            // Land puts a Hammer in itself, so the callers' backpack counts include it.
            game.Resolve<StackContainer>().Put(new ThingType("Hammer"), 1);
            game.Game.Tap("UIHudMarkerView." + Markers(game).First(b => b.name.StartsWith("Island")).name);
            game.Game.Tap("SwimToIslandWindow._ok");
            game.Game.Wait(61);
        }

        private static PlayerStatus Feed(TestGame game)
        {
            var player = game.Resolve<PlayerStatus>();
            player.Hunger.SetValue(50);
            player.Thirst.SetValue(50);
            return player;
        }

        private static Button[] Markers(TestGame game)
        {
            // GetComponentsInChildren without includeInactive returns only active buttons, so a
            // hidden marker is not listed.
            return game.Resolve<UIHudMarkerView>().GetComponentsInChildren<Button>();
        }

        private static bool Marked(TestGame game, string marker)
        {
            // Compares the whole button name, so a longer name that only starts with the marker
            // does not match.
            return Markers(game).Any(b => b.name == marker);
        }
    }
}

/*
 * xUnit tests for recipe study and unlock, crafting, placing and removing buildings, station
 * output, cooking, the radar and buying station slots. Each test starts a fresh game and acts
 * through taps, clicks, drags and holds on UI members named "Class._member[index]". It checks the
 * Screen() text, the saved player object, container counts or a station's data, and some tests
 * restart to check what was saved. The helpers at the end build pieces straight through Builder at
 * (0, 0, z). They then reach a station's output cells, manufacture or data entries through
 * StationManager by the Uid on its UIStationComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Controllers;
using Construct.Model;
using Containers.Controllers;
using DefaultNamespace.RatingRaft;
using Manufactures;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using Xunit;

namespace Raft.Tests
{
    public class CraftingTests
    {
        // Recipe slots in the crafting list, by Order.
        private const string Rope = "UICraftRecipesStudiedPanel._slots[0]";
        private const string Axe = "UICraftRecipesStudiedPanel._slots[2]";
        private const string Hook = "UICraftRecipesStudiedPanel._slots[3]";
        private const string Foundation = "UICraftRecipesStudiedPanel._slots[4]";
        private const string Bonfire = "UICraftRecipesStudiedPanel._slots[5]";

        /// <summary>
        /// Gives 10 coins before studying the hook. Speeding the study up with gold is expected to
        /// cost 1 of them.
        /// </summary>
        [Fact]
        public void StudyingARecipeRunsItsTimerUntilCoinsSpeedItUp()
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            player.Dublon = 10;
            OpenCrafting(game);

            Select(game, Hook);
            game.Game.Tap("UICraftStudiedInfoPanel._studyButton");

            // "00:0" means the study has less than ten minutes left. The timer itself is stored as
            // an end time in ticks, in RecipeTimers at the same index the recipe has in
            // RecipeUids.
            Assert.Contains("_timeLeft: \"00:0", game.Game.Screen());
            Assert.True(player.RecipeTimers[player.RecipeUids.IndexOf("Hook")] > DateTime.Now.Ticks);

            game.Game.Tap("UICraftStudiedInfoPanel._speedUpGoldButton");

            Assert.Equal(9, player.Dublon);
            // Once sped up, the end time is no later than now and the craft button is shown.
            Assert.True(player.RecipeTimers[player.RecipeUids.IndexOf("Hook")] <= DateTime.Now.Ticks);
            Assert.Contains("_craftButton", game.Game.Screen());
        }

        [Fact]
        public void AVideoTakesTheRecipesSpeedUpTimeOffTheStudy()
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            OpenCrafting(game);
            Select(game, Hook);
            game.Game.Tap("UICraftStudiedInfoPanel._studyButton");

            game.Game.Tap("UICraftStudiedInfoPanel._speedUpVideoButton");

            // The hook study starts at just under 60 seconds, as the next test shows. 25 to 30
            // seconds left therefore means the video took about 30 seconds off.
            var left = player.RecipeTimers[player.RecipeUids.IndexOf("Hook")] - DateTime.Now.Ticks;
            Assert.InRange(left / TimeSpan.TicksPerSecond, 25, 30);
        }

        [Fact]
        public void TheStudyTimerIsTheRecipeBeingStudiedNotTheOneOnScreen()
        {
            using var game = TestGame.Start();
            OpenCrafting(game);
            Select(game, Hook);
            game.Game.Tap("UICraftStudiedInfoPanel._studyButton");

            // Selecting the rope afterwards changes the panel on screen, but GetStudyTimer must
            // still report the hook and its 55 to 60 seconds.
            Select(game, Rope);

            var timer = game.Resolve<CraftStudiedInfoManager>().GetStudyTimer();
            Assert.Equal("Hook", timer.Receipt);
            Assert.InRange(timer.Time, 55, 60);
        }

        [Theory]
        [InlineData(20, 5, true)]
        [InlineData(10, 10, false)]
        public void ARecipeAboveThePlayersLevelIsBoughtForCoins(int coins, int left, bool bought)
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            player.Dublon = coins;
            OpenCrafting(game);
            Select(game, Axe);
            // The axe is above the new player's level, so its panel offers an unlock for 15 coins.
            // From 20 this leaves 5. From 10 the unlock is refused, the coins stay at 10 and the
            // recipe is not added.
            Assert.Contains("_unlockCost: \"15\"", game.Game.Screen());

            game.Game.Tap("UICraftStudiedInfoPanel._unlockButton");

            Assert.Equal(left, player.Dublon);
            Assert.Equal(bought, player.RecipeUids.Contains("Axe"));
        }

        [Fact]
        public void ARecipeBoughtAboveTheLevelIsStudiedOnceThePlayerReachesItsLevel()
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            player.Dublon = 20;
            // Gives the axe a 60-second study, so that buying it does not finish it at once.
            game.Resolve<Items>().Recipes.First(r => r.Uid == "Axe").Time = 60; // an axe that takes study
            OpenCrafting(game);
            Select(game, Axe);
            game.Game.Tap("UICraftStudiedInfoPanel._unlockButton");
            // long.MaxValue as the end time marks a recipe that is bought but not yet studied.
            Assert.Equal(long.MaxValue, player.RecipeTimers[player.RecipeUids.IndexOf("Axe")]);
            player.Level = 2;

            // Selecting another recipe and then the axe again shows the axe's panel anew, now at
            // level 2, where the study button can start a real timer.
            Select(game, Rope);
            Select(game, Axe);
            game.Game.Tap("UICraftStudiedInfoPanel._studyButton");

            Assert.True(player.RecipeTimers[player.RecipeUids.IndexOf("Axe")] > DateTime.Now.Ticks);
        }

        [Fact]
        public void TheHiddenCraftButtonOfALockedRecipeCannotBePressed()
        {
            using var game = TestGame.Start();
            // The hook's ingredients are put in first, so a lack of them is not what keeps the
            // button hidden; only the unstudied recipe is.
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Plastic" }, 4);
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Rope" }, 2);
            OpenCrafting(game);
            Select(game, Hook);

            // Tap refuses a hidden member with an ArgumentException rather than doing nothing, and
            // the message names the member.
            var error = Assert.Throws<ArgumentException>(() => game.Game.Tap("UICraftStudiedInfoPanel._craftButton"));

            Assert.Equal("UICraftStudiedInfoPanel._craftButton is not shown", error.Message);
            Assert.Equal(0, game.Game.Container.ResolveId<StackContainer>("Belt").Count("Hook"));
        }

        [Fact]
        public void CraftingAnItemPutsItOnTheBeltForItsIngredientsAndExperience()
        {
            using var game = TestGame.Start();
            var container = game.Resolve<StackContainer>();
            container.Put(new ThingType { Uid = "Plastic" }, 3);
            OpenCrafting(game);
            Select(game, Rope);

            game.Game.Tap("UICraftStudiedInfoPanel._craftButton");

            // 3 Plastic minus the 1 left means the rope took 2. The rope goes to the container
            // with id "Belt" and gives 5 experience.
            Assert.Equal(1, container.Count("Plastic"));
            Assert.Equal(1, game.Game.Container.ResolveId<StackContainer>("Belt").Count("Rope"));
            Assert.Equal(5, game.Resolve<PlayerManager>().GetPlayerJson().CurrentExpirience);
        }

        [Fact]
        public void ACraftedBuildingIsPlacedOnTheNearestFreeSpotAndChargedOnPlacing()
        {
            using var game = TestGame.Start();
            var container = game.Resolve<StackContainer>();
            container.Put(new ThingType { Uid = "Wood" }, 5);
            container.Put(new ThingType { Uid = "Rope" }, 5);
            OpenCrafting(game);
            Select(game, Foundation);

            // Crafting a building closes the crafting window and takes nothing yet. Wood is still
            // 5 after the wait.
            game.Game.Tap("UICraftStudiedInfoPanel._craftButton");
            game.Game.Wait(1);

            Assert.DoesNotContain("UICraftingWindow", game.Game.Screen());
            Assert.Equal(5, container.Count("Wood"));
            game.Game.Tap("UIHudControlsPanel._replaceButton");
            // Holding the action button places the piece. Only then are 2 Wood and 1 Rope taken,
            // leaving 3 and 4.
            game.Game.Hold("UIHudControlsPanel._actionButton", 0.5f);

            var piece = game.Resolve<Builder>().GetFirst("WoodenFoundation");
            // Abs compares the position regardless of its signs, so only the distance 0.5 from the
            // origin on x and z is checked.
            Assert.Equal(new Vector3(0.5f, 0, 0.5f), Abs(piece.transform.position));
            Assert.Equal(3, container.Count("Wood"));
            Assert.Equal(4, container.Count("Rope"));
            // A second hold must not place another piece, since only one was crafted.
            game.Game.Hold("UIHudControlsPanel._actionButton", 0.5f);
            Assert.Single(game.Resolve<Builder>().GetBuildedItems());
            Assert.DoesNotContain("UICraftingWindow", game.Game.Screen());

            game.Restart();

            Assert.True(game.Resolve<Builder>().IsItemAlreadyBuilded("WoodenFoundation"));
        }

        [Fact]
        public void RemovingAPieceTakesDownWhatLosesSupportAndTheLastGroundStays()
        {
            using var game = TestGame.Start();
            var builder = game.Resolve<Builder>();
            // Two foundations at z 0.5 and 1.5, and a bonfire on the first.
            var first = Place(game, "WoodenFoundation", 0.5f);
            Place(game, "WoodenFoundation", 1.5f);
            Place(game, "Bonfire", 0.5f);

            // Removing the first foundation also takes down the bonfire standing on it. Only the
            // second foundation remains, and it cannot be removed since it is the last ground.
            Assert.True(builder.RemoveObject(first.Uid));

            Assert.Equal(new[] { "WoodenFoundation" }, builder.GetBuildedItems());
            Assert.False(builder.RemoveObject(builder.GetFirst("WoodenFoundation").Uid));
            game.Restart();
            Assert.Equal(new[] { "WoodenFoundation" }, game.Resolve<Builder>().GetBuildedItems());
        }

        [Fact]
        public void AToolInAChestIsFoundPastAStationWithoutStorage()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            // The second foundation gets a station component with the Uid "Lost". The chest search
            // must pass over it and still find the hammer in the chest.
            Place(game, "WoodenFoundation", 1.5f).gameObject.AddComponent<UIStationComponent>().Uid = "Lost";
            var chest = Place(game, "Chest", 0.5f).GetComponent<UIStationComponent>();
            var items = game.Resolve<Items>();
            // The hammer goes into the chest's input cell 0 through its StationManager instance.
            game.Resolve<StationManager>().FindInstance(chest.Uid).StorageInput.Cells[0].Put(items.Get("Hammer"), 1);

            Assert.True(game.Resolve<Builder>().IsItemInChest("Hammer"));
        }

        [Fact]
        public void TheRaftRatingIsTheSumOfItsPiecesRecipeRatings()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            Place(game, "Bonfire", 0.5f);

            // A foundation and a bonfire on it give a rating of 7, and the same 7 comes back after
            // Restart.
            Assert.Equal(7, game.Resolve<RatingRaftManager>().GetCurrentRating());
            game.Restart();
            Assert.Equal(7, game.Resolve<RatingRaftManager>().GetCurrentRating());
        }

        [Theory]
        [InlineData(10.5f, 2, 1)]
        [InlineData(150.5f, 20, 10)]
        public void AFabricAddsEveryResultEachCycleUpToTheStack(float seconds, int saltWater, int plastic)
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            var output = Output(game, Place(game, "RainCatcher", 0.5f));

            game.Game.Wait(seconds);

            Assert.Equal(saltWater, Count(output, "SaltWater"));
            Assert.Equal(plastic, Count(output, "Plastic"));
        }

        [Fact]
        public void ACollectorAddsOneRandomResultEachCycle()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            var net = Place(game, "FishNet", 0.5f);
            var output = Output(game, net);

            game.Game.Wait(30.5f);
            // 30.5 s yields 6 items in all, and a further Execute(20) yields 4 more. Both fit one
            // item every 5 seconds.
            Assert.Equal(6, output.Sum(c => c.Quantity));

            var collector = Manufacture<Collector>(game, net);
            collector.Execute(20);
            Assert.Equal(10, output.Sum(c => c.Quantity));
        }

        [Fact]
        public void AFabricWaitsForACellForEachNewResultAndMakesEveryCycleOfALongStep()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Rope" }, 1);
            Place(game, "WoodenFoundation", 0.5f);
            var catcher = Place(game, "RainCatcher", 0.5f);
            var output = Output(game, catcher);
            // Opens the catcher's panel and drags the rope from inventory slot 0 into chest slot
            // 0, which the asserts show is output[0].
            game.Game.Click("RainCatcher(Clone)");
            game.Game.Drag("UIInventoryInfoPanelNEW._belt", 0, "UIChestPanelExtendable._chest", 0);

            game.Game.Wait(10.5f);
            // With the rope in cell 0, the second cell also stays at 0, so the catcher adds
            // nothing while it lacks a free cell for each new result.
            Assert.Equal(new[] { 1, 0 }, output.Select(c => c.Quantity));

            output[0].Reset(); // the rope is taken back out
            // One Execute of 35 seconds must run every cycle it covers. With 2 SaltWater and 1
            // Plastic per cycle, the expected 6 and 3 are three cycles.
            Manufacture<Fabric>(game, catcher).Execute(35);
            Assert.Equal(6, Count(output, "SaltWater"));
            Assert.Equal(3, Count(output, "Plastic"));
        }

        [Fact]
        public void ACollectorFillsNoCellPastItsStackNorACellItHasNot()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            var net = Place(game, "FishNet", 0.5f);
            var output = Output(game, net);
            var collector = Manufacture<Collector>(game, net);
            var items = game.Resolve<Items>();
            game.Game.Wait(1.5f);

            // Each round's draws pick their results at random.
            for (var i = 0; i < 20; i++)
            {
                output[0].Put(items.Get("Fish"), 18);
                output[1].Put(items.Get("Plastic"), 18);
                output[2].Put(items.Get("Wood"), 18);
                collector.Execute(20);
                Assert.All(output, c => Assert.InRange(c.Quantity, 18, 20));
            }

            // Cells 0 and 1 now hold items the net does not make. Cell 2 is emptied before each of
            // ten rounds and must be empty after the last.
            output[0].Put(items.Get("Rope"), 1);
            output[1].Put(items.Get("Hammer"), 1);
            for (var i = 0; i < 10; i++)
            {
                output[2].Reset();
                collector.Execute(20);
            }
            Assert.True(output[2].IsEmpty());
        }

        [Fact]
        public void ATappedFishNetShowsItsCatchWhichIsTakenIntoTheBackpack()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            var output = Output(game, Place(game, "FishNet", 0.5f));
            game.Game.Wait(10.5f);

            game.Game.Click("FishNet(Clone)");
            var caught = output[0].Thing;
            var amount = output[0].Quantity;
            // The chest slot on screen shows the caught thing's icon and amount. Dragging it into
            // the backpack must empty the net's cell and add the same amount to the container.
            Assert.Contains("_chest: <" + caught.Icon + "> \"" + amount + "\"", game.Game.Screen());
            game.Game.Drag("UIChestPanelExtendable._chest", 0, "UIInventoryInfoPanelNEW._itemsRight", 0);

            Assert.True(output[0].IsEmpty());
            Assert.Equal(amount, game.Resolve<StackContainer>().Count(caught.Uid.Uid));
        }

        [Fact]
        public void ThreeAxeHitsDismantleABuildingAndRefundHalfItsIngredients()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            Place(game, "WoodenFoundation", 1.5f);
            HoldAxe(game);
            // Looks at the foundation at z 1.5, the one that is hit.
            LookAt(game, 1.5f);

            Swing(game);
            Swing(game);
            // Two hits leave both foundations standing. The third dismantles the one looked at.
            Assert.Equal(2, game.Resolve<Builder>().GetBuildedItems().Count);
            Swing(game);

            Assert.Single(game.Resolve<Builder>().GetBuildedItems());
            // A foundation costs 2 Wood and 1 Rope, as placing one shows. The refund is expected
            // to be 1 Wood and 1 Rope, so half of the single rope comes back as 1.
            Assert.Equal(1, game.Resolve<StackContainer>().Count("Wood"));
            Assert.Equal(1, game.Resolve<StackContainer>().Count("Rope"));
        }

        [Fact]
        public void AnAxeHitOnAnEnemyDamagesIt()
        {
            using var game = TestGame.Start();
            var enemy = new GameObject("Shark");
            enemy.tag = "Enemy";
            enemy.layer = LayerMask.NameToLayer("Enemy");
            enemy.AddComponent<BoxCollider>();
            // The shark has the Enemy tag and layer and a collider. It stands 1.6 up at the
            // origin, with the player one unit behind looking at it.
            enemy.transform.position = new Vector3(0, 1.6f, 0);
            game.Resolve<Movement>().SetPosition(new Vector3(0, 0, -1));
            game.Resolve<Movement>().LookAt(enemy.transform.position);
            HoldAxe(game);

            Swing(game);

            // The damage text must be a number from 10 to 20.
            Assert.Matches("_damageText: \"(1\\d|20)\"", game.Game.Screen());
        }

        [Theory]
        [InlineData(0, "Fish", true, "Cooked fish")]
        [InlineData(1, "SaltWater", false, "Bottle of water")]
        public void ACookedMealOrDrinkIsCollectedIntoHungerOrThirst(int recipe, string consumed, bool food, string name)
        {
            using var game = TestGame.Start();
            // One unit of the consumed item and 10 coins for the speed-up. Hunger and thirst start
            // at 0, so the gains below are measured from zero.
            game.Resolve<StackContainer>().Put(new ThingType { Uid = consumed }, 1);
            game.Resolve<PlayerManager>().GetPlayerJson().Dublon = 10;
            game.Resolve<PlayerStatus>().Hunger.SetValue(0);
            game.Resolve<PlayerStatus>().Thirst.SetValue(0);
            var bonfire = OpenStation(game, "Bonfire");

            Assert.Contains("_names[" + recipe + "]: \"" + name + "\"", game.Game.Screen());
            game.Game.Tap("UIRecipesUpgradablePanel._slots[" + recipe + "]");
            Assert.Contains("_selected: \"" + name + "\"", game.Game.Screen());
            game.Game.Tap("UIStationUpgradablePanel._cookButton");
            game.Game.Wait(1);

            Assert.Equal(0, game.Resolve<StackContainer>().Count(consumed));
            // The slot timer must show between 10 and 29 seconds left, and the station's
            // ProcessCount is 1.
            Assert.Matches("_slots\\[0\\]: \"00:00:[12]\\d\"", game.Game.Screen());
            Assert.Equal(1, Entry(game, bonfire, "ProcessCount"));
            game.Game.Tap("UIStationUpgradablePanel._slots[0]._speedUpButton");
            game.Game.Tap("SpeedUpPopup._dublonsButton");
            game.Game.Tap("UIStationUpgradablePanel._slots[0]._takeButton");

            var status = game.Resolve<PlayerStatus>();
            // Taking the cooked fish adds 20 hunger, and taking the water bottle adds 30 thirst,
            // while the other value stays at 0.
            Assert.Equal(food ? 20 : 0, status.Hunger.Value);
            Assert.Equal(food ? 0 : 30, status.Thirst.Value);
            // Cell0 at 1 marks the first slot as owned, the same way Cell1 and Cell2 do once
            // bought.
            Assert.Equal(1, Entry(game, bonfire, "Cell0"));
        }

        [Fact]
        public void AMealForAFullPlayerStaysInItsSlotAndAsksForAFoodStorage()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Fish" }, 1);
            game.Resolve<PlayerManager>().GetPlayerJson().Dublon = 10;
            // Hunger starts full, so the meal cannot be eaten when taken.
            game.Resolve<PlayerStatus>().Hunger.SetValue(100);
            OpenStation(game, "Bonfire");
            game.Game.Tap("UIRecipesUpgradablePanel._slots[0]");
            game.Game.Tap("UIStationUpgradablePanel._cookButton");
            game.Game.Tap("UIStationUpgradablePanel._slots[0]._speedUpButton");
            game.Game.Tap("SpeedUpPopup._dublonsButton");

            game.Game.Tap("UIStationUpgradablePanel._slots[0]._takeButton");

            // Instead of being eaten, the meal stays in slot 0, still offered as TAKE, and the
            // popup asks for a food storage.
            Assert.Contains("[UIGoToStatusStoragePopup]", game.Game.Screen());
            Assert.Contains("_slots[0]: \"TAKE\"", game.Game.Screen());
        }

        [Fact]
        public void ARadarCooksARegionWhichCoinsSpeedUpAndTakingItOpensTheRegion()
        {
            using var game = TestGame.Start();
            var container = game.Resolve<StackContainer>();
            container.Put(new ThingType { Uid = "Plastic" }, 2);
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            player.Dublon = 2000;
            var radar = OpenStation(game, "Radar");
            Assert.Contains("_names[0]: \"Green shoals\"", game.Game.Screen());

            game.Game.Tap("UIRecipesUpgradablePanel._slots[0]");
            game.Game.Tap("UIStationUpgradablePanel._cookButton");
            game.Game.Wait(1);

            Assert.Equal(0, container.Count("Plastic"));
            // Two Plastic are used and the region takes 3 hours 46 minutes to cook.
            Assert.Contains("_slots[0]: \"03:46", game.Game.Screen());
            Assert.Equal(1, Entry(game, radar, "ProcessCount"));

            game.Game.Tap("UIStationUpgradablePanel._slots[0]._speedUpButton");
            Assert.Contains("_dublonsCost: \"1667\"", game.Game.Screen());
            game.Game.Tap("SpeedUpPopup._dublonsButton");

            // The coin speed-up costs 1667, and 2000 − 1667 leaves 333.
            Assert.Equal(333, player.Dublon);
            Assert.Contains("_slots[0]: \"WATCH VIDEO\"", game.Game.Screen());

            game.Game.Tap("UIStationUpgradablePanel._slots[0]._takeButton");

            Assert.DoesNotContain("UIStationWindow", game.Game.Screen());
            // Taking the result closes the station window and opens the region with Index 2.
            Assert.True(game.Resolve<AvailablePlacesManager>().Places.Regions.Find(r => r.Index == 2).Open);
        }

        [Fact]
        public void AVideoTakesAnHourOffARadarsLongCook()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Plastic" }, 2);
            OpenStation(game, "Radar");
            game.Game.Tap("UIRecipesUpgradablePanel._slots[0]");
            game.Game.Tap("UIStationUpgradablePanel._cookButton");
            game.Game.Wait(1);
            game.Game.Tap("UIStationUpgradablePanel._slots[0]._speedUpButton");

            Assert.Contains("_videoSpeedUp: \"- 01:00:00\"", game.Game.Screen());
            game.Game.Tap("SpeedUpPopup._videoButton");
            game.Game.Wait(1);

            // The video takes one hour off, so 03:46 becomes 02:46.
            Assert.Contains("_slots[0]: \"02:46:", game.Game.Screen());
        }

        [Fact]
        public void TheFirstSlotIsBoughtForAVideoAndTheNextForCoins()
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            player.Dublon = 50;
            var bonfire = OpenStation(game, "Bonfire");

            // Slot 1 is confirmed with yes in a popup and is bought without coins, since the
            // balance of 50 is later down to 10 only by the 40 paid for slot 2.
            game.Game.Tap("UIStationUpgradablePanel._slots[1]._buyButton");
            game.Game.Tap("YesNoPopup._yesButton");

            Assert.Equal(1, Entry(game, bonfire, "Cell1"));
            Assert.Contains("_slots[2]: \"40\"", game.Game.Screen());

            game.Game.Tap("UIStationUpgradablePanel._slots[2]._buyButton");

            Assert.Equal(1, Entry(game, bonfire, "Cell2"));
            Assert.Equal(10, player.Dublon);
            // With 10 coins left, slot 3 is not bought and Cell3 stays 0.
            game.Game.Tap("UIStationUpgradablePanel._slots[3]._buyButton");
            Assert.Equal(0, Entry(game, bonfire, "Cell3"));
        }

        [Fact]
        public void AStationsRecipeShowsItsNameAndDescription()
        {
            using var game = TestGame.Start();
            OpenCrafting(game);

            Select(game, Bonfire);

            Assert.Contains("_name: \"Bonfire\"", game.Game.Screen());
            Assert.Contains("_description: \"Cooks food and boils water.\"", game.Game.Screen());
        }

        /// <summary>Places the station on a foundation and taps it.</summary>
        private static string OpenStation(TestGame game, string station)
        {
            Place(game, "WoodenFoundation", 0.5f);
            var uid = Place(game, station, 0.5f).GetComponent<UIStationComponent>().Uid;
            game.Game.Click(station + "(Clone)");
            return uid;
        }

        /// <summary>
        /// Reads a value from the station's data list by key. First throws if the key is absent.
        /// </summary>
        private static long Entry(TestGame game, string station, string key)
        {
            return game.Resolve<StationManager>().FindInstance(station).Data.First(d => d.Key == key).Value;
        }

        /// <summary>
        /// Puts an axe in the container and taps the first cell of the HUD belt display, where the
        /// test expects the axe to be. One frame is stepped so the tap takes effect before
        /// swinging.
        /// </summary>
        private static void HoldAxe(TestGame game)
        {
            game.Resolve<StackContainer>().Put(new ThingType { Uid = "Axe" }, 1);
            UnityEngine.Object.FindObjectOfType<UIHudBeltPanel>().GetComponentInChildren<UIDragContainerDisplay>().Cells[0]
                .GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            game.Game.Frame();
        }

        /// <summary>
        /// A short hold of the action button, then 0.6 s before the next step, so three calls make
        /// three separate hits.
        /// </summary>
        private static void Swing(TestGame game)
        {
            game.Game.Hold("UIHudControlsPanel._actionButton", 0.1f);
            game.Game.Wait(0.6f);
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }

        /// <summary>The player stands before the raft and looks down at the spot z on the deck.</summary>
        private static void LookAt(TestGame game, float z)
        {
            var body = game.Resolve<Movement>();
            body.SetPosition(new Vector3(0, 0, z - 1.6f));
            body.LookAt(new Vector3(0, 0, z));
        }

        /// <summary>
        /// Builds the construction directly through Builder at (0, 0, z), unrotated and with its
        /// own Placement, without crafting it first.
        /// </summary>
        private static ConstructionInstance Place(TestGame game, string uid, float z)
        {
            var construction = game.Resolve<Constructions>().Find(uid);
            return game.Resolve<Builder>().Create(construction, construction.Placement, new Vector3(0, 0, z), Quaternion.identity);
        }

        /// <summary>
        /// Returns the station's output cells. The tests treat Put and Reset on them as changes to
        /// the station itself.
        /// </summary>
        private static Containers.Models.Cell[] Output(TestGame game, ConstructionInstance station)
        {
            var uid = station.GetComponent<UIStationComponent>().Uid;
            return game.Resolve<StationManager>().FindInstance(uid).StorageOutput.Cells;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the station's manufacture is not of type T.
        /// </summary>
        private static T Manufacture<T>(TestGame game, ConstructionInstance station)
        {
            var uid = station.GetComponent<UIStationComponent>().Uid;
            return (T) game.Resolve<StationManager>().FindInstance(uid).Manufacture;
        }

        private static int Count(Containers.Models.Cell[] cells, string uid)
        {
            // Empty cells are skipped before Thing is read, and the quantities of all matching
            // cells are summed.
            return cells.Where(c => !c.IsEmpty() && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);
        }

        private static void OpenCrafting(TestGame game)
        {
            game.Game.Tap("UIHudControlsPanel._craftingButton");
        }

        /// <summary>
        /// Taps a slot, then lets 0.2 s of game time pass before the next step reads or taps the
        /// panel.
        /// </summary>
        private static void Select(TestGame game, string slot)
        {
            game.Game.Tap(slot);
            game.Game.Wait(0.2f);
        }
    }
}

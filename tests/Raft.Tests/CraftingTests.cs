using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Construct.Controllers;
using Construct.Model;
using Containers.Controllers;
using DefaultNamespace.RatingRaft;
using Manufactures;
using Survival;
using Survival.Activities;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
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

        [Fact]
        public void StudyingARecipeRunsItsTimerUntilCoinsSpeedItUp()
        {
            using var game = TestGame.Start();
            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            player.Dublon = 10;
            OpenCrafting(game);

            Select(game, Hook);
            game.Game.Tap("UICraftStudiedInfoPanel._studyButton");

            Assert.Contains("_timeLeft: \"00:0", game.Game.Screen());
            Assert.True(player.RecipeTimers[player.RecipeUids.IndexOf("Hook")] > DateTime.Now.Ticks);

            game.Game.Tap("UICraftStudiedInfoPanel._speedUpGoldButton");

            Assert.Equal(9, player.Dublon);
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
            Assert.Contains("_unlockCost: \"15\"", game.Game.Screen());

            game.Game.Tap("UICraftStudiedInfoPanel._unlockButton");

            Assert.Equal(left, player.Dublon);
            Assert.Equal(bought, player.RecipeUids.Contains("Axe"));
        }

        [Fact]
        public void ACraftedBuildingIsPlacedWhereThePlayerLooksAndChargedOnPlacing()
        {
            using var game = TestGame.Start();
            var container = game.Resolve<StackContainer>();
            container.Put(new ThingType { Uid = "Wood" }, 5);
            container.Put(new ThingType { Uid = "Rope" }, 5);
            OpenCrafting(game);
            Select(game, Foundation);

            game.Game.Tap("UICraftStudiedInfoPanel._craftButton");

            Assert.DoesNotContain("UICraftingWindow", game.Game.Screen());
            LookAt(0.5f);
            var build = game.Resolve<Build>();
            Assert.True(build.IsActual(ScreenState.Game));
            Assert.Equal("function_icon_build", build.Icon);
            Assert.Equal(5, container.Count("Wood"));
            build.Press();
            build.Release();

            Assert.Equal(new[] { "WoodenFoundation" }, game.Resolve<Builder>().GetBuildedItems());
            Assert.Equal(3, container.Count("Wood"));
            Assert.Equal(4, container.Count("Rope"));

            game.Restart();

            Assert.True(game.Resolve<Builder>().IsItemAlreadyBuilded("WoodenFoundation"));
        }

        [Fact]
        public void RemovingAPieceTakesDownWhatLosesSupportAndTheLastGroundStays()
        {
            using var game = TestGame.Start();
            var builder = game.Resolve<Builder>();
            var first = Place(game, "WoodenFoundation", 0.5f);
            Place(game, "WoodenFoundation", 1.5f);
            Place(game, "Bonfire", 0.5f);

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
            Place(game, "WoodenFoundation", 1.5f).gameObject.AddComponent<UIStationComponent>().Uid = "Lost";
            var chest = Place(game, "Chest", 0.5f).GetComponent<UIStationComponent>();
            var items = game.Resolve<Items>();
            game.Resolve<StationManager>().FindInstance(chest.Uid).StorageInput.Cells[0].Put(items.Get("Hammer"), 1);

            Assert.True(game.Resolve<Builder>().IsItemInChest("Hammer"));
        }

        [Fact]
        public void TheRaftRatingIsTheSumOfItsPiecesRecipeRatings()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            Place(game, "Bonfire", 0.5f);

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
            Assert.Equal(6, output.Sum(c => c.Quantity));

            var collector = (Collector) game.Resolve<StationManager>().FindInstance(net.GetComponent<UIStationComponent>().Uid).Manufacture;
            collector.Execute(20);
            Assert.Equal(10, output.Sum(c => c.Quantity));
        }

        [Fact]
        public void ThreeAxeHitsDismantleABuildingAndRefundHalfItsIngredients()
        {
            using var game = TestGame.Start();
            Place(game, "WoodenFoundation", 0.5f);
            Place(game, "WoodenFoundation", 1.5f);
            var refunds = new List<string>();
            game.Resolve<AddItem>().Listen((uid, count) => refunds.Add(uid + " " + count));
            var axe = HoldAxe(game);
            LookAt(1.5f);

            Swing(game, axe);
            Swing(game, axe);
            Assert.Equal(2, game.Resolve<Builder>().GetBuildedItems().Count);
            Swing(game, axe);

            Assert.Single(game.Resolve<Builder>().GetBuildedItems());
            Assert.Equal(new[] { "Wood 1", "Rope 1" }, refunds);
        }

        [Fact]
        public void AnAxeHitOnAnEnemyDamagesIt()
        {
            using var game = TestGame.Start();
            var enemy = new GameObject("Shark");
            enemy.tag = "Enemy";
            enemy.layer = LayerMask.NameToLayer("Enemy");
            enemy.AddComponent<BoxCollider>();
            enemy.transform.position = new Vector3(0, 1.7f, 0);
            Camera.main.transform.position = new Vector3(0, 1.7f, -1);
            Camera.main.transform.rotation = Quaternion.identity;
            var hits = new List<string>();
            game.Resolve<DamageWithPosition>().Listen((name, damage, position) => hits.Add(name + " " + (damage >= 10 && damage <= 20)));
            var axe = HoldAxe(game);

            Swing(game, axe);

            Assert.Equal(new[] { "Shark True" }, hits);
        }

        private static Axe HoldAxe(TestGame game)
        {
            var container = game.Resolve<StackContainer>();
            container.Put(new ThingType { Uid = "Axe" }, 1);
            container.Select(0);
            return game.Resolve<Axe>();
        }

        private static void Swing(TestGame game, Axe axe)
        {
            Assert.True(axe.IsActual(ScreenState.Game));
            axe.Check();
            axe.Press();
            axe.Release();
            game.Game.Wait(0.6f);
        }

        /// <summary>The player stands before the raft and looks down at the spot z on the deck.</summary>
        private static void LookAt(float z)
        {
            Camera.main.transform.position = new Vector3(0, 1.7f, z - 1.7f);
            Camera.main.transform.rotation = Quaternion.Euler(45, 0, 0);
        }

        private static ConstructionInstance Place(TestGame game, string uid, float z)
        {
            var construction = game.Resolve<Constructions>().Find(uid);
            return game.Resolve<Builder>().Create(construction, construction.Placement, new Vector3(0, 0, z), Quaternion.identity);
        }

        private static Containers.Models.Cell[] Output(TestGame game, ConstructionInstance station)
        {
            var uid = station.GetComponent<UIStationComponent>().Uid;
            return game.Resolve<StationManager>().FindInstance(uid).StorageOutput.Cells;
        }

        private static int Count(Containers.Models.Cell[] cells, string uid)
        {
            return cells.Where(c => !c.IsEmpty() && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);
        }

        private static void OpenCrafting(TestGame game)
        {
            game.Resolve<WindowsController>().Window<CraftingStudiedManager, string>().Fire(string.Empty);
            game.Game.Frame();
        }

        private static void Select(TestGame game, string slot)
        {
            game.Game.Tap(slot);
            game.Game.Wait(0.2f);
        }
    }
}

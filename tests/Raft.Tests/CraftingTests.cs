using System;
using Acme.Gui.Controllers;
using Survival.Controllers;
using Survival.Windows;
using Survival.Windows.Panels;
using Xunit;

namespace Raft.Tests
{
    public class CraftingTests
    {
        // Recipe slots in the crafting list, by Order.
        private const string Rope = "UICraftRecipesStudiedPanel._slots[0]";
        private const string Axe = "UICraftRecipesStudiedPanel._slots[2]";
        private const string Hook = "UICraftRecipesStudiedPanel._slots[3]";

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

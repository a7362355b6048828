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
        private static object Top(TestGame game)
        {
            return game.Resolve<WindowsController>().Opened.LastOrDefault();
        }

        private static PlayerJson Player(TestGame game)
        {
            return game.Resolve<PlayerManager>().GetPlayerJson();
        }

        private static Ingredient Ingredient(TestGame game, string uid, int amount)
        {
            var item = game.Resolve<Items>().Get(uid);
            return new Ingredient { Thing = item.Uid, Amount = amount, Item = item };
        }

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

            Assert.True(TryRemove(game, Ingredient(game, "Wood", 5)));
            Assert.Null(Top(game));
        }

        [Fact]
        public void MissingIngredientsArePricedAtCostTimesShortfall()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 2);

            Assert.False(TryRemove(game, Ingredient(game, "Wood", 5), Ingredient(game, "Rope", 1)));

            Assert.IsType<ItemsPurchaseWithVideoManager>(Top(game));
            Assert.Contains("_cost: \"9\"", game.Game.Screen()); // 3 wood at 2 + 1 rope at 3
        }

        [Fact]
        public void AMissingItemThatCostsNothingShowsTheAlert()
        {
            using var game = TestGame.Start();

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
            Assert.Contains("_cost: \"75\"", game.Game.Screen());
            game.Game.Tap("UIItemPurchseWithVideoPopup." + button);

            Assert.True(done);
            Assert.Equal(40, player.Hunger.Value);
            Assert.Equal(50, player.Thirst.Value);
            Assert.Equal(coinsLeft, player.Dublon);
            Assert.Null(Top(game));
        }
    }
}

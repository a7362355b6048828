using System.Linq;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Containers.Controllers;
using DefaultNamespace.InteractionObjects.InteractionWithItems;
using Extentons.Bridge;
using InteractionObjects;
using Push.Local;
using Survival.Widgets;
using Things.Models;
using Xunit;

namespace Raft.Tests
{
    public class InteractionTests
    {
        /// <summary>A quest turns the object on (QuestManager fires InteractionEnable), then the action reaches it.</summary>
        private static void Meet(TestGame game, string uid)
        {
            game.Resolve<InteractionObjectsInstaller.InteractionEnable>().Fire(uid);
            game.Resolve<InteractionActivity>().Act();
            game.Game.Frame();
        }

        private static StackContainer Backpack(TestGame game)
        {
            return game.Game.Container.ResolveId<StackContainer>("Backpack");
        }

        private static int Count(TestGame game, string uid)
        {
            return game.Resolve<StackContainer>().Count(new ThingType(uid));
        }

        private static string Top(TestGame game)
        {
            return game.Resolve<WindowsController>().Opened.LastOrDefault()?.View.GetType().Name;
        }

        /// <summary>The player's inventory picks a backpack cell and the item is dropped on a slot of the panel.</summary>
        private static void HandOver(TestGame game, int backpackCell, int slot)
        {
            game.Resolve<SelectionManager>().OnClick(backpackCell, Backpack(game).Storage);
            var panel = UnityEngine.Object.FindObjectOfType<UIInteractionWithItem>();
            var display = (UIDragContainerDisplay) typeof(UIInteractionWithItem)
                .GetField("_inventory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(panel);
            display.Cells[slot].OnDrop(null);
            game.Game.Frame();
        }

        [Fact]
        public void TheFirstQuestTurnsTheObjectsOnAndTheActionOpensTheLatest()
        {
            using var game = TestGame.Start();
            Assert.False(game.Resolve<InteractionActivity>().IsActual(Survival.ScreenState.None));

            game.Game.Wait(4.5f);
            game.Resolve<InteractionActivity>().Act();
            game.Game.Frame();

            Assert.Contains("_name: \"Fisherman\"", game.Game.Screen());
        }

        [Fact]
        public void HandingOverFillsTheSlotsAsksForWhatIsShortThenTheStrangerTakesTheItems()
        {
            using var game = TestGame.Start();
            Backpack(game).Put(new ThingType("Wood"), 8);
            Backpack(game).Put(new ThingType("Plastic"), 1);
            Backpack(game).Put(new ThingType("Rope"), 1);

            Meet(game, "Stranger");
            Assert.Contains("_inventory: \"\" \"\" [button]", game.Game.Screen());
            Assert.Contains("_itemsName[1]: \"Rope\"", game.Game.Screen());

            HandOver(game, 0, 0);
            HandOver(game, 1, 1);
            Assert.Equal("NoHaveItemView", Top(game));
            Assert.Contains("_slots[0]: \"5\"", game.Game.Screen());
            Assert.Contains("_slotForNames[1]: \"Rope\"", game.Game.Screen());

            game.Game.Tap("NoHaveItemView._onCloseButtons[0]");
            HandOver(game, 2, 1);

            Assert.Null(Top(game));
            Assert.Equal(0, Count(game, "Rope"));
            Assert.Equal(1, Count(game, "Plastic"));
        }

        [Fact]
        public void UnderRuleTakeTheObjectIsPaidAndShortItemsShowRed()
        {
            using var game = TestGame.Start();
            Backpack(game).Put(new ThingType("Wood"), 3);
            Backpack(game).Put(new ThingType("Plastic"), 3);

            Meet(game, "Trader");
            Assert.Contains("_texts[0]: \"Wood x3\"\n", game.Game.Screen().Replace("\r", ""));
            Assert.Contains("_texts[1]: \"Plastic x4\" (red)", game.Game.Screen());

            Backpack(game).Put(new ThingType("Plastic"), 1);
            game.Game.Tap("UIDropContainerPanel._actionButton");

            Assert.Null(Top(game));
            Assert.Equal(0, Count(game, "Wood") + Count(game, "Plastic"));
        }

        [Fact]
        public void ARandomPushInTheHourReachesTheBridgeWithItsText()
        {
            using var game = TestGame.Start();
            var settings = game.Resolve<LocalPushManager.Settings>();
            settings.MinHour = 0;
            settings.MaxHour = 23;
            settings.PushCount = 1;
            EditorBridge.Calls.Clear();

            game.Resolve<LocalPushManager>().CreateRandomPushInHour(LocalPushIDs.YellowVsPlant, 12);

            var call = Assert.Single(EditorBridge.Calls);
            Assert.Equal("StartPushInTime", call.Method);
            var text = game.Resolve<LocalizationManager>().Get("LocalPush", "0");
            Assert.Equal(new object[] { 125, 12, "Raft", text }, call.Args);
        }
    }
}

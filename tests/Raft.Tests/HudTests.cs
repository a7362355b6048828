using Containers.Controllers;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Raft.Tests
{
    public class HudTests
    {
        private readonly ITestOutputHelper _out;

        public HudTests(ITestOutputHelper output)
        {
            _out = output;
        }

        [Fact]
        public void TheActionButtonDrinksTheHeldItem()
        {
            using var game = TestGame.Start();
            game.Game.Container.ResolveId<StackContainer>("Belt").Put(new ThingType("QuestBottle"), 2);
            Object.FindObjectOfType<UIHudBeltPanel>().GetComponentInChildren<UIDragContainerDisplay>().Cells[0]
                .GetComponentInChildren<Button>().onClick.Invoke();
            game.Game.Frame();
            _out.WriteLine(game.Game.Screen());

            game.Game.Tap("UIHudControlsPanel._actionButton");
            _out.WriteLine(game.Game.Screen());

            Assert.Equal(30, game.Resolve<PlayerStatus>().Thirst.Value);
            Assert.Equal(1, game.Game.Container.ResolveId<StackContainer>("Belt").Count("QuestBottle"));
        }
    }
}

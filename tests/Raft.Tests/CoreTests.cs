using Save.Models;
using Survival.Controllers;
using Xunit;

namespace Raft.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ANewPlayerIsSavedAndLoadedAtTheNextStart()
        {
            using var game = TestGame.Start();
            game.Resolve<PlayerManager>().GetPlayerJson().Dublon = 7;

            game.Restart();

            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            Assert.Equal(7, player.Dublon);
            Assert.False(game.Resolve<PlayerManager>().IsNewPlayer);
        }
    }
}

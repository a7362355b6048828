using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Raft.Tests
{
    public class BootTests
    {
        [Fact]
        public void GameSceneBootsAndRunsFrames()
        {
            var game = Game.Boot();
            game.Wait(2f);
            Assert.NotNull(game.Container);
            game.Quit();
        }
    }
}

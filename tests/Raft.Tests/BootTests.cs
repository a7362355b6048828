[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

using Host;
using Xunit;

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

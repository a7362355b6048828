using System.Linq;
using Acme.Localization.Controllers;
using Extentons.Bridge;
using Push.Local;
using Xunit;

namespace Raft.Tests
{
    public class InteractionTests
    {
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

/*
 * Checks cross-cutting game services end to end: window stacking and back navigation, alert texts,
 * ad analytics and coin grants that depend on store approval. Each test starts a fresh TestGame,
 * fires signals or taps UI fields addressed as "Type._field", and then asserts on the open-window
 * count, the text screen dump, recorded analytics events or the player's saved coins.
 */
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Market;
using Advertising;
using Advertising.Enums;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using UnityEngine;
using Xunit;

namespace Raft.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void APopupOpensOverAnotherAndBackClosesThem()
        {
            using var game = TestGame.Start();
            var windows = game.Resolve<WindowsController>();
            game.Resolve<InventoryObserver.Transitions>().NotEnoughSpace.Fire(() => { }, () => { });
            // The not-enough-space signal adds one window on top of whatever is open at start, so
            // the count expected here is two.
            Assert.Equal(2, windows.OpenWindows());

            game.Game.Tap("UINotEnoughSpacePopup._videoButton");
            Assert.Equal(3, windows.OpenWindows());
            Assert.Contains("Watch a video for more cells?", game.Game.Screen());

            // A plain back closes only the topmost popup (3 to 2), while the full back after
            // reopening it leaves just one window open.
            game.Resolve<OnBack>().Fire();
            Assert.Equal(2, windows.OpenWindows());
            game.Game.Tap("UINotEnoughSpacePopup._videoButton");
            game.Resolve<OnBackFull>().Fire();
            Assert.Equal(1, windows.OpenWindows());
        }

        [Theory]
        [InlineData("NoVideo", "No video right now. Try later.")]
        [InlineData("Unknown", "Attention.Unknown")]
        public void AlertsShowTheirTextFromTheTextTable(string key, string text)
        {
            using var game = TestGame.Start();
            game.Resolve<AdvertiseShow.Transitions>().Alert.Fire(key);

            // The screen dump wraps label text in quotes, so quoting the expected text matches the
            // whole label. An unknown key shows up as "Attention.Unknown" instead of a translated
            // line.
            Assert.Contains("\"" + text + "\"", game.Game.Screen());
        }

        [Fact]
        public void AnalyticsRecordsAWatchedVideo()
        {
            using var game = TestGame.Start();
            game.Resolve<AdvertiseShow>().ShowVideo("bank", _ => { });

            var events = game.Resolve<AnalyticsManager>().Events;
            Assert.Equal("bank", events.Single(e => e.Name == "ad.impression.vast").Parameters["ad_place"]);
            // The count event carries a numeric suffix, which is 1 for the first video watched in
            // a fresh game.
            Assert.Contains(events, e => e.Name == "tracking_ad_vast_count_1");
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 100)]
        public void TheBankGivesCoinsOnlyForWhatTheStoreSaysWasBought(bool bought, int coins)
        {
            using var game = TestGame.Start();
            var view = new GameObject("UIRegularIAPsPanel").AddComponent<UIRegularIAPsPanel>();
            var bank = game.Game.Container.Instantiate<RegularIAPsManager>(view);
            bank.Attach(null);
            bank.Listen();
            MarketController.Approve = bought;
            try
            {
                var offer = view.GetComponentsInChildren<UIIAPCell>(true).Last(); // the first is the cell prefab
                offer.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            }
            finally
            {
                // Approve is static, so it is reset even when the tap throws; otherwise later
                // tests would inherit an approving store.
                MarketController.Approve = false;
            }

            Assert.Equal(coins, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            // A bought offer leaves one extra window open compared with a refused purchase, which
            // grants no coins.
            Assert.Equal(bought ? 2 : 1, game.Resolve<WindowsController>().OpenWindows());
        }
    }
}

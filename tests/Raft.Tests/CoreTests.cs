/*
 * xUnit tests that each start a fresh game with TestGame.Start, disposed by the using, and drive
 * it through resolved managers, fired signals or taps on named UI members. Many tests call Restart
 * and check the values again, so they cover what is saved as well as what is held in memory. One
 * test changes the static AdvertiseController.Ready and puts it back in a finally block, since the
 * value outlives the game. The assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Advertising;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Other;
using Spreadsheets;
using Spreadsheets.Stepables;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using Things.Models;
using Xunit;

namespace Raft.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ANewPlayerIsSavedAndLoadedAtTheNextStart()
        {
            using var game = TestGame.Start();
            // The coins are written straight onto the player object, with no signal, so the 7 read
            // after Restart shows that this object is what gets saved.
            game.Resolve<PlayerManager>().GetPlayerJson().Dublon = 7;

            game.Restart();

            var player = game.Resolve<PlayerManager>().GetPlayerJson();
            Assert.Equal(7, player.Dublon);
            // After one start has saved the player, the second start no longer counts as a new
            // player.
            Assert.False(game.Resolve<PlayerManager>().IsNewPlayer);
            Assert.True(File.Exists(Path.Combine(game.Folder, "DataService.json")));
        }

        [Fact]
        public void LoadingTheSceneAgainFiresUnloadLevelAndKeepsThePlayer()
        {
            using var game = TestGame.Start();
            var unloaded = false;
            game.Resolve<UnloadLevel>().Listen(() => unloaded = true);
            game.Resolve<DublonSignals>().DublonAdd.Fire(5, "in_drop");

            // The checks come after one stepped Frame, so by then the unload signal must have
            // fired and the 5 coins added through DublonAdd must still be on the player.
            game.Resolve<Loading>().LoadScene("Game");
            game.Game.Frame();

            Assert.True(unloaded);
            Assert.Equal(5, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
        }

        [Fact]
        public void TheBackpackCountsPutsRemovesTellsAndIsSaved()
        {
            using var game = TestGame.Start();
            var backpack = game.Game.Container.ResolveId<StackContainer>("Backpack");
            var told = 0;
            // The listener counts notifications. The assert below expects exactly two, one for the
            // Put and one for the Remove, both of which succeed.
            backpack.Listen(() => told++);

            Assert.True(backpack.Put(new ThingType("Wood"), 25));
            Assert.True(backpack.Remove(new ThingType("Wood"), 5));
            Assert.Equal(2, told);
            // 25 put minus 5 removed leaves 20.
            Assert.Equal(20, backpack.Count("Wood"));

            game.Restart();
            Assert.Equal(20, game.Game.Container.ResolveId<StackContainer>("Backpack").Count("Wood"));
        }

        [Theory]
        [InlineData(240, 240)] // 12 cells, stacks of 20
        [InlineData(241, 0)]   // does not all fit: nothing is put
        public void StacksHoldNoMoreThanTheirSize(int amount, int kept)
        {
            using var game = TestGame.Start();
            var backpack = game.Game.Container.ResolveId<StackContainer>("Backpack");

            // Put succeeds only when the whole amount fits. 241 is one more than 12 cells × 20, so
            // the Put fails and nothing is kept.
            Assert.Equal(kept > 0, backpack.Put(new ThingType("Wood"), amount));
            Assert.Equal(kept, backpack.Count("Wood"));
            Assert.All(backpack.Storage.Cells, c => Assert.True(c.Quantity <= 20));
            // Taking one more than is held must fail: 241 from 240, or 1 from an empty backpack.
            Assert.False(backpack.Remove(new ThingType("Wood"), kept + 1));
        }

        [Fact]
        public void StatisticsAreKeptRaisedAndSaved()
        {
            using var game = TestGame.Start();
            var raised = 0;
            // The listener receives the running total for the key, so after 3 and then 2 it holds
            // 5.
            game.Resolve<StatisticsHappened>().Listen((key, total) => raised = total);
            game.Resolve<StatisticsAdd>().Fire("item.add.Wood", 3);
            game.Resolve<StatisticsAdd>().Fire("item.add.Wood", 2);
            Assert.Equal(5, raised);

            game.Restart();

            var statistics = game.Resolve<StatisticsManager>();
            Assert.Equal(5, statistics.Get("item.add.Wood"));
            // player.gameLaunch is 2 because the game was started once and restarted once.
            Assert.Equal(2, statistics.Get("player.gameLaunch"));
            Assert.Equal(2, statistics.GetGlobalEntry("player.gameLaunch").Total);
        }

        [Fact]
        public void OneObservableIsSharedPerKey()
        {
            using var game = TestGame.Start();
            var observers = game.Resolve<ObserverManager>();
            // The reader is fetched before any observable is registered for the key. It must still
            // see the value set later on the registered one.
            var reader = observers.GetObserver<bool>("UseActivity");
            var owner = new Observable<bool>("UseActivity", true);

            // owner is passed by ref, so RegisterObservable may replace the variable.
            observers.RegisterObservable(ref owner);
            owner.SetValue(true);

            Assert.True(reader.Value);
            Assert.Same(reader, observers.GetObserver<bool>("UseActivity"));
        }

        [Theory]
        [InlineData(10, 17, 0)]
        [InlineData(9, 12, 9)]
        public void ExtendingTheBackpackTakesTheCoinsOrIsRefusedWhenShort(int coins, int cells, int left)
        {
            using var game = TestGame.Start();
            game.Resolve<DublonSignals>().DublonAdd.Fire(coins, "in_drop");
            // Firing NotEnoughSpace with two empty callbacks opens the popup whose extend button
            // is tapped below.
            game.Resolve<InventoryObserver.Transitions>().NotEnoughSpace.Fire(() => { }, () => { });

            game.Game.Tap("UINotEnoughSpacePopup._extendButton");

            // The extension costs 10 coins and adds 5 cells, so 12 becomes 17. With 9 coins
            // nothing is taken and the cells stay at 12, and one more window is open than after a
            // purchase.
            Assert.Equal(left == 0 ? 1 : 2, game.Resolve<WindowsController>().OpenWindows());
            game.Restart();
            Assert.Equal(left, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            Assert.Equal(cells, game.Game.Container.ResolveId<StackContainer>("Backpack").Storage.Cells.Length);
        }

        [Theory]
        [InlineData(10, 0, true)]
        [InlineData(9, 9, false)]
        public void ADelayedSubtractTakesTheCoinsWhenTheCallerGoesOn(int coins, int left, bool done)
        {
            using var game = TestGame.Start();
            var signals = game.Resolve<DublonSignals>();
            signals.DublonAdd.Fire(coins, "in_drop");
            Action pending = null;
            var finished = false;

            // The handler does not take the coins itself: it stores the continuation in pending.
            // The assert below shows the coins are unchanged until that continuation runs.
            signals.DublonDelayedSubtract.Fire(10, next => pending = next, () => finished = true, "chest_extension");
            Assert.Equal(coins, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            // With 10 coins the continuation takes all 10 and calls the finish callback. With 9
            // coins none are taken and finished stays false.
            pending?.Invoke();

            Assert.Equal(done, finished);
            Assert.Equal(left, game.Resolve<PlayerManager>().GetPlayerJson().Dublon);
        }

        [Fact]
        public void AVideoWaitingForAnAdIsShownByTheNextStep()
        {
            using var game = TestGame.Start();
            Result? result = null;
            var ready = AdvertiseController.Ready;
            try
            {
                // While Ready is false the video request must wait and leave result null. Setting
                // Ready to true and stepping one frame must then deliver Success.
                AdvertiseController.Ready = false;
                game.Resolve<AdvertiseShow>().ShowVideo("bank", r => result = r);
                Assert.Null(result);
                AdvertiseController.Ready = true;
                game.Game.Frame();
            }
            finally
            {
                AdvertiseController.Ready = ready;
            }

            Assert.Equal(Result.Success, result);
        }

        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void APausedStepableIsNotStepped(bool paused, int steps)
        {
            var stepable = new Stepable { IsPaused = paused };

            // Stepper.Tick calls Step only on stepables that are not paused, so a paused one keeps
            // 0 steps.
            new Stepper(new List<IStepable> { stepable }).Tick();

            Assert.Equal(steps, stepable.Steps);
        }

        /// <summary>
        /// Counts its Step calls so the test can tell whether the Stepper skipped it.
        /// </summary>
        private class Stepable : IStepable
        {
            public bool IsPaused { get; set; }

            public int Steps { get; private set; }

            public void Step()
            {
                Steps++;
            }
        }
    }
}

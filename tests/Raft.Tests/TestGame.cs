using System;
using System.IO;
using Host;

namespace Raft.Tests
{
    /// <summary>
    /// Boots the game as the host does, with its save in a fresh data folder; Restart quits and
    /// boots again on the same save.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        private TestGame(string folder)
        {
            Folder = folder;
            Environment.SetEnvironmentVariable("RAFT_DATA", folder);
            Game = Game.Boot();
        }

        public string Folder { get; }

        public Game Game { get; private set; }

        public static TestGame Start()
        {
            return new TestGame(Path.Combine(Path.GetTempPath(), "raft-test-" + Guid.NewGuid().ToString("N")));
        }

        public T Resolve<T>()
        {
            return Game.Resolve<T>();
        }

        public void Restart()
        {
            Game.Quit();
            Game = Game.Boot();
        }

        public void Dispose()
        {
            Game.Quit();
            Directory.Delete(Folder, true);
        }
    }
}

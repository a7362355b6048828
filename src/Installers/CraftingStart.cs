using System;
using Construct.Controllers;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Builds the saved raft once the player is loaded, and saves it when the scene unloads.
    /// </summary>
    public class CraftingStart : IInitializable, IDisposable
    {
        private readonly Builder _builder;

        public CraftingStart(Builder builder)
        {
            _builder = builder;
        }

        public void Initialize()
        {
            _builder.Load();
        }

        public void Dispose()
        {
            _builder.Save();
        }
    }
}

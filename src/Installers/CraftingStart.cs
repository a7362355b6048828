using Construct.Controllers;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Builds the saved raft once the player is loaded.
    /// </summary>
    public class CraftingStart : IInitializable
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
    }
}

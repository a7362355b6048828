using Zenject;

namespace Construct.Replace.Signals
{
    public class InitReplace : Signal<InitReplace> { }
    public class ResetReplace : Signal<ResetReplace> { }
    public class CraftBuildingReplace : Signal<CraftBuildingReplace> { }

    /// <summary>
    /// Groups the signals for moving a building: start, cancel, and a crafted building to place.
    /// </summary>
    public class ReplaceSignals
    {
        public readonly InitReplace InitReplace;
        public readonly ResetReplace ResetReplace;
        public readonly CraftBuildingReplace CraftBuilding;

        public ReplaceSignals(InitReplace initReplace, ResetReplace resetReplace, CraftBuildingReplace craftBuilding)
        {
            InitReplace = initReplace;
            ResetReplace = resetReplace;
            CraftBuilding = craftBuilding;
        }
    }
}

using Survival.Ai.Enemy.Models;

namespace Survival.Islands
{
    /// <summary>
    /// A chest placed on an island: the container prefab rolled for one drop place.
    /// </summary>
    [System.Serializable]
    public class DropContainersForIsland
    {
        public DropContainerComponent Container;
    }
}

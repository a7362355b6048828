using System;

namespace Containers.Models
{
    /// <summary>
    /// A loot box found in the world: the prizes it drops and the chance of the main prize.
    /// </summary>
    [Serializable]
    public class Container
    {
        public string Uid;
        public int ProbalityMainPrize;
        public Storage ItemsToDrop;
    }
}

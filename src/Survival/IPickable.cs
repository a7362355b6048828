using System.Collections.Generic;
using Survival.Signals;

namespace Survival
{
    /// <summary>
    /// Something the player can pick up; each call to GetEntries says what it gives this time.
    /// </summary>
    public interface IPickable
    {
        string Uid { get; }
        List<IItemEntry> GetEntries();
    }
}

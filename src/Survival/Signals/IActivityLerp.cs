using Survival.Models;

namespace Survival.Signals
{
    /// <summary>
    /// An activity driven by press and hold: Press returns the current power (0..1), Release ends
    /// the hold, NotActual drops it when the activity is no longer picked.
    /// </summary>
    public interface IActivityLerp : IActivity
    {
        bool IsUse();
        float Press();
        void Release();
        void NotActual();
    }
}

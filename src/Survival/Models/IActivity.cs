namespace Survival.Models
{
    /// <summary>
    /// Something the action button does (chop, build, eat...). The HUD picks, each step, the
    /// actual activity with the highest Priority and shows its Icon.
    /// </summary>
    public interface IActivity
    {
        string Icon { get; }
        int Priority { get; }
        bool IsActual(ScreenState state);
        void Act();
        bool Check();
    }
}

namespace Survival.Windows.Panels
{
    /// <summary>
    /// A station's power-up view: the bonus before and after the next level.
    /// </summary>
    public interface IPowerUpPanel
    {
        void Initialize(string bonusBefore, string bonusAfter, int currentLevel);
    }
}

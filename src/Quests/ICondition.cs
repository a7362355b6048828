namespace Quests
{
    /// <summary>
    /// A quest condition that starts tracking, stops, and tells whether it applies and is met.
    /// </summary>
    public interface ICondition
    {
        void Initialize();

        void Destroy();

        bool IsActual();

        bool IsComplete();
    }
}

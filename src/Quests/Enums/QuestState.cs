namespace Quests.Enums
{
    /// <summary>
    /// A quest's life: given (Awake), started, all steps met (Finished), reward taken (Done).
    /// </summary>
    public enum QuestState
    {
        Awake,
        Start,
        Finished,
        Done
    }
}

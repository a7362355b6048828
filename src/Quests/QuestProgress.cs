/*
 * Pairs a quest uid with the progress of each of its steps.
 */
namespace Quests
{
    public struct QuestProgress
    {
        public string Uid;
        public StepProgress[] Steps;

        public QuestProgress(string uid, StepProgress[] steps)
        {
            Uid = uid;
            Steps = steps;
        }
    }
}

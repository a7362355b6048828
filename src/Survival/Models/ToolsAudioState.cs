namespace Survival.Models
{
    /// <summary>
    /// States a tool plays sounds for.
    /// </summary>
    public static class ToolsAudioState
    {
        public const int InAction = 0;
        public const int Action = 1;
        public const int DoneOutAction = 2;
        public const int Attack = 3;
    }
}

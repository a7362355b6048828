namespace Spreadsheets.Stepables
{
    /// <summary>
    /// Something that advances once a frame while it is not paused.
    /// </summary>
    public interface IStepable
    {
        bool IsPaused { get; }
        void Step();
    }
}

namespace Survival.Signals
{
    /// <summary>
    /// How an event message is shown: a timed hint, an alert, a finished step, or the swimming
    /// on/off notice.
    /// </summary>
    public enum EventMessageType
    {
        Timer,
        Alert,
        Finish,
        SwimmingOn,
        SwimmingOff
    }
}

namespace Dublons.Signals
{
    /// <summary>
    /// Where the player is: on the raft, or travelling to an anchor.
    /// </summary>
    public enum Position
    {
        Raft,
        ToAnchor
    }
}

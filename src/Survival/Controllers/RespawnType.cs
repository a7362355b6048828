namespace Survival.Controllers
{
    /// <summary>
    /// How the player came back after dying: not yet chosen, a new game, a free respawn, a
    /// watched video or paid dublons.
    /// </summary>
    public enum RespawnType
    {
        None,
        NewGame,
        Free,
        Video,
        Dublon
    }
}

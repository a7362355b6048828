namespace DefaultNamespace
{
    /// <summary>
    /// Where in the game a banner is asked for; passed to the banner as its integer value.
    /// </summary>
    public enum BannerPlace
    {
        Game,
        Map,
        GameOver
    }
}

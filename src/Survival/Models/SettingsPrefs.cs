namespace Survival.Models
{
    /// <summary>
    /// Builds the save keys of the game's managers, all under one prefix.
    /// </summary>
    public static class SettingsPrefs
    {
        private const string Prefix = "Raft.";

        public static string GetKey(string name)
        {
            return Prefix + name;
        }
    }
}

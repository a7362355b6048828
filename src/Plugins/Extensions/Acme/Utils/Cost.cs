using System;

namespace Plugins.Extensions.Acme.Utils
{
    /// <summary>
    /// Prices time in coins: one coin a started minute, nothing when no time is left.
    /// </summary>
    public static class Cost
    {
        public static int GetInt(double seconds)
        {
            return seconds <= 0 ? 0 : (int) Math.Ceiling(seconds / 60);
        }
    }
}

using Zenject;

namespace Save.Models
{
    /// <summary>
    /// The player reached a level; isInitial marks the fire that only shows the loaded level.
    /// </summary>
    public class LevelUp : Signal<int, bool, LevelUp>
    {
        public new void Fire(int level, bool isInitial = false)
        {
            base.Fire(level, isInitial);
        }
    }
}

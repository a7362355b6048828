using System;
using Containers.Models;
using Things.Enums;
using Things.Models;

namespace Setting.Models
{
    /// <summary>
    /// The player's hands: what they hold, whether they hold it to build, and their swings.
    /// </summary>
    public class Arms
    {
        private ThingType _thing;
        private ThingUse _use;
        private bool _isBuild;
        private Cell _craft;

        public void Draw(ThingType thing, ThingUse use)
        {
            _thing = thing;
            _use = use;
            _isBuild = false;
        }

        public void DrawBuild(ThingType thing, ThingUse use)
        {
            _thing = thing;
            _use = use;
            _isBuild = true;
        }

        public void SetCraft(Cell cell)
        {
            _craft = cell;
        }

        /// <summary>
        /// Plays the use of the held thing, then runs onDone.
        /// </summary>
        public void Use(ThingUse use, Action onDone)
        {
            _use = use;
            onDone();
        }

        /// <summary>
        /// A swing: its sound starts with it and the hit lands at its end.
        /// </summary>
        public void UseWeapon(Action onHit, Action onSwing)
        {
            onSwing();
            onHit();
        }

        public void Disable()
        {
            _thing = null;
            _isBuild = false;
            _craft = null;
        }
    }
}

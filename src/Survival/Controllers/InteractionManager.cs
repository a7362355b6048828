using System.Collections.Generic;
using Things.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// The interaction object the player is dealing with (a stranger, an unknown container): what
    /// it offers (Items), what it wants (Have) and its current event. When it has given or taken
    /// its items it moves on to its next event, or after its last one it is done.
    /// </summary>
    public class InteractionManager
    {
        public Target CurrentObject { get; private set; }

        public Dictionary<string, int> Items => CurrentObject.Items;

        public Dictionary<string, int> Have => CurrentObject.Have;

        public void Interact(Target target)
        {
            CurrentObject = target;
        }

        public Event GetCurrentEvent()
        {
            return CurrentObject.Events[CurrentObject.Step];
        }

        /// <summary>
        /// The object handed its items to the player: it has nothing more to offer.
        /// </summary>
        public void ObjectGiveItem()
        {
            CurrentObject.Items.Clear();
            Next();
        }

        /// <summary>
        /// The object received what it wanted from the player.
        /// </summary>
        public void ObjectTakeItem()
        {
            CurrentObject.Have.Clear();
            Next();
        }

        private void Next()
        {
            if (CurrentObject.Step < CurrentObject.Events.Count - 1)
                CurrentObject.Step++;
            else
                CurrentObject.Done = true;
        }

        public class Target
        {
            public string Uid;
            /// <summary>
            /// The backpack panel its window shows: "NpcBackpack", "ItemGiver" or "Exchange".
            /// </summary>
            public string Panel;
            public Dictionary<string, int> Items = new Dictionary<string, int>();
            public Dictionary<string, int> Have = new Dictionary<string, int>();
            public List<Event> Events = new List<Event>();
            public int Step;
            /// <summary>
            /// Set when its last event has given or taken its items.
            /// </summary>
            public bool Done;
        }

        public class Event
        {
            public string ButtonKey;
            public InteractionRules Rule;
            public string Picture;
        }
    }
}

/*
 * Base asset type for quest conditions: subclasses subscribe in Initialize, release in Destroy,
 * and answer IsActual and IsComplete.
 */
using UnityEngine.Events;

namespace Quests
{
    public abstract class AbstractCondition : UnityEngine.ScriptableObject, ICondition
    {
        public abstract void Initialize();

        public abstract void Destroy();

        public abstract bool IsActual();

        public abstract bool IsComplete();
    }
}

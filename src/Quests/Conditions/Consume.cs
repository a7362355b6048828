/*
 * Quest condition that is met once any item is consumed after Initialize subscribes it. The flag
 * is never reset, and IsActual always reports false.
 */
using Things.Models;
using UnityEngine;
using Zenject;

namespace Quests.Conditions
{
    [CreateAssetMenu(menuName = "Quests/Consume", fileName = "Consume")]
    public sealed class Consume : AbstractCondition
    {
        [Inject] private readonly Survival.Signals.Consume _consume;
        private bool _complete;

        private void OnComplete(Item item)
        {
            _complete = true;
        }

        public override void Initialize()
        {
            // Listen and Unlisten take the same method group, so Destroy removes exactly this
            // handler.
            _consume.Listen(OnComplete);
        }

        public override void Destroy()
        {
            _consume.Unlisten(OnComplete);
        }

        public override bool IsActual()
        {
            return false;
        }

        public override bool IsComplete()
        {
            return _complete;
        }
    }
}

/*
 * Runs coroutines on this MonoBehaviour and remembers each handle, so they can be stopped one at a
 * time or all together. StopAllRoutine stops the non-null handles and then forgets every handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Other
{
    public class UnityHelper : MonoBehaviour
    {
        private List<Coroutine> _routines = new List<Coroutine>();

        public Coroutine StartRoutine(IEnumerator routine)
        {
            var coroutine = StartCoroutine(routine);
            _routines.Add(coroutine);
            return coroutine;
        }

        public void StopRoutine(Coroutine routine)
        {
            StopCoroutine(routine);
            _routines.Remove(routine);
        }

        public void StopAllRoutine()
        {
            foreach (var routine in _routines)
            {
                if (routine != null)
                {
                    StopCoroutine(routine);
                }
            }

            _routines.Clear();
        }

        public IEnumerator Do()
        {
            // Waits for one fixed-update step and then ends.
            yield return new WaitForFixedUpdate();
        }
    }
}

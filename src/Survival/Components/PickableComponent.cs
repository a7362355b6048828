using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// A floating thing the hook can catch: Uid names what it gives, Special items go to the
    /// special-item signal instead of the backpack.
    /// </summary>
    public class PickableComponent : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private bool _special;

        public string Uid => _uid;
        public bool Special => _special;
        public bool IsPickable { get; set; } = true;

        /// <summary>
        /// Turns off its colliders so the hook does not catch it again.
        /// </summary>
        public void Disable()
        {
            foreach (var c in GetComponentsInChildren<Collider>())
            {
                c.enabled = false;
            }
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}

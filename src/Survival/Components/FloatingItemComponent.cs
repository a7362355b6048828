using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// A thing drifting on the water; it stops drifting once caught.
    /// </summary>
    public class FloatingItemComponent : MonoBehaviour
    {
        public bool IsFloating { get; set; } = true;
    }
}

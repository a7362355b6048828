using UnityEngine;

namespace Survival.GlobalMap.MapView
{
    /// <summary>
    /// Marks the end point of a path on the sea map with the anchor it leads to.
    /// </summary>
    public class AnchorViewUid : MonoBehaviour
    {
        [SerializeField]
        private int _anchor;

        public int Anchor => _anchor;
    }
}

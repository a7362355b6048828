using UnityEngine;

namespace Survival.GlobalMap.MapView.PopWindows
{
    /// <summary>
    /// HUD badge shown while the raft may sail to an anchor.
    /// </summary>
    public class AnchorSwimControl : MonoBehaviour
    {
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}

using DG.Tweening;
using UnityEngine;

namespace Survival.Islands.Data
{
    /// <summary>
    /// "No island here yet" label shown for a moment at a closed island of the sea map.
    /// </summary>
    public class NoIslandText : MonoBehaviour
    {
        private const float SHOW_TIME = 1.5f;

        private Tween _hide;

        public void Show(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
            if (_hide != null)
                _hide.Kill();
            _hide = DOVirtual.DelayedCall(SHOW_TIME, () => gameObject.SetActive(false));
        }
    }
}

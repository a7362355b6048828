using System;
using DG.Tweening;
using UnityEngine;

namespace Markers.Models
{
    /// <summary>
    /// Full-screen shade for moving the player: the screen goes dark, the action runs once it is
    /// dark, then the screen clears unless it is asked to stay dark.
    /// </summary>
    public class Shading : MonoBehaviour
    {
        private const float FadeTime = 0.5f;

        [SerializeField] private CanvasGroup _canvasGroup;

        public void ShowShading(Action onShaded, bool stayDark)
        {
            _canvasGroup.alpha = 1f;
            DOVirtual.DelayedCall(FadeTime, () =>
            {
                onShaded();
                if (!stayDark)
                {
                    _canvasGroup.alpha = 0f;
                }
            });
        }
    }
}

/*
 * Writes the ready and maximum video counts into the text and shows or hides the badge.
 */
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.ShowFreeCoins
{
    /// <summary>
    /// HUD badge with the number of free-coin videos ready.
    /// </summary>
    public class UIFreeCoinsView : AbstractPanel
    {
        [SerializeField]
        private GameObject _badge;
        [SerializeField]
        private Text _count;

        public void Show(int ready, int max)
        {
            _count.text = ready + "/" + max;
            // With zero videos ready the badge is hidden, so Show(0, 3) sets the text to "0/3"
            // with the badge off.
            _badge.SetActive(ready > 0);
        }

        public void Hide()
        {
            _badge.SetActive(false);
        }
    }
}

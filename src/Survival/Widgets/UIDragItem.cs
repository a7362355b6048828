using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Icon that follows the finger while an item is dragged between storage cells.
    /// </summary>
    public class UIDragItem : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        public void Show(string icon)
        {
            _icon.SetSprite(icon);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

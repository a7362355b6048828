using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Fill bar that is shown only while its value is above zero.
    /// </summary>
    public class UIProgressBarHideable : MonoBehaviour
    {
        [SerializeField]
        private GameObject _root;
        [SerializeField]
        private Image _fill;

        public void Set(float value)
        {
            _fill.fillAmount = value;
            _root.SetActive(value > 0);
        }
    }
}

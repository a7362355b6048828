using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD's text message: one text, shown until it is hidden.
    /// </summary>
    public class UITextMessagePanel : AbstractPanel
    {
        [SerializeField]
        private Text _text;

        public void Show(string text)
        {
            _text.text = text;
            _text.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _text.gameObject.SetActive(false);
        }
    }
}

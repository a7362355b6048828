/*
 * Exit confirmation popup that binds the inherited close, cancel and ok buttons and moves itself
 * last among its siblings so it draws on top. QuitGame calls Application.Quit, which has no effect
 * in the editor.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIExitFromGameView : UIPopupWindow2Buttons
    {
        [SerializeField]
        private GameObject _main;
        [SerializeField]
        private GameObject _crossPromoMain;
        
        public override void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            transform.SetAsLastSibling();
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}

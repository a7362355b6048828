using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// Message popup with a header, a text and an OK button; OK, the cross and the window's close
    /// path all close it.
    /// </summary>
    public class UIAlertPopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _header;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UISimpleButton _okButton;
        [SerializeField]
        private UISimpleButton _closeButton;

        public void Listen(Action onClose)
        {
            _okButton.Listen(onClose);
            _closeButton.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _okButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void Set(string header, string description)
        {
            _header.text = header;
            _description.text = description;
        }
    }
}

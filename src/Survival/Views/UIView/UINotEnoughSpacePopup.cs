using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// "Not enough space" popup: offers a bigger backpack for dublons or a video, or only an OK
    /// when the backpack is already at its largest.
    /// </summary>
    public class UINotEnoughSpacePopup : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _extendButton;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _videoButton;
        [SerializeField] private Text _description;
        [SerializeField] private Text _cost;

        public void Listen(Action onClose, Action onBackground, Action onExtend, Action onOk, Action onVideo)
        {
            _closeButton.Listen(onClose);
            ListenClose(onBackground);
            _extendButton.Listen(onExtend);
            _okButton.Listen(onOk);
            _videoButton.Listen(onVideo);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _closeButton.Unlisten();
            _extendButton.Unlisten();
            _okButton.Unlisten();
            _videoButton.Unlisten();
        }

        public void Refresh(string description, int cost)
        {
            _description.text = description;
            _cost.text = cost.ToString();
        }

        /// <summary>
        /// A full backpack shows only the OK button; otherwise the extend offers are shown.
        /// </summary>
        public void InventoryFull(bool full)
        {
            _okButton.gameObject.SetActive(full);
            _extendButton.gameObject.SetActive(!full);
            _videoButton.gameObject.SetActive(!full);
            _cost.gameObject.SetActive(!full);
        }
    }
}

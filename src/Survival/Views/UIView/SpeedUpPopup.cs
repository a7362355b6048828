/*
 * Popup for speeding up a timer: Set fills the video offer text, the dublon price and a
 * description, ShowVideoButton can hide the video choice, and Listen wires the three buttons to
 * their actions.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Offers to finish a running timer sooner, for dublons or by watching a video.
    /// </summary>
    public class SpeedUpPopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _videoSpeedUp;
        [SerializeField]
        private Text _dublonsCost;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UISimpleButton _videoButton;
        [SerializeField]
        private UISimpleButton _dublonsButton;
        [SerializeField]
        private UISimpleButton _closeButton;

        public void Listen(Action onVideo, Action onDublons, Action onClose)
        {
            _videoButton.Listen(onVideo);
            _dublonsButton.Listen(onDublons);
            _closeButton.Listen(onClose);
            // The window's own close path runs the same action as the close button, so both ways
            // out behave alike.
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _videoButton.Unlisten();
            _dublonsButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void Set(string videoSpeedUp, int dublonsCost, string description)
        {
            _videoSpeedUp.text = videoSpeedUp;
            _dublonsCost.text = dublonsCost.ToString();
            _description.text = description;
        }

        public void ShowVideoButton(bool show)
        {
            // With this button hidden, only the dublon offer and closing remain.
            _videoButton.gameObject.SetActive(show);
        }
    }
}

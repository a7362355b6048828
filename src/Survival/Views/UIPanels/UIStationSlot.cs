/*
 * Shows one production slot of a station by switching among four child groups, which Awake fills
 * by moving the buttons, texts and hint parts under them. The owner wires the three button actions
 * through Listen. It then drives the slot with Refresh, which picks the visible group from the
 * condition number, and with the setters for cost, item, timer, blink and hint. The hint pops up
 * on request and hides itself after HINT_TIME seconds through a DOTween delayed call.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// One production slot of a station. Its condition picks what it shows: -1 absent, 0 locked
    /// with a buy button, 1 empty, 2 cooking with a timer and a speed-up button, 3 ready with a
    /// take button.
    /// </summary>
    public class UIStationSlot : MonoBehaviour
    {
        /// <summary>
        /// Seconds the hint stays visible before the delayed call in ShowHint hides it again.
        /// </summary>
        private const float HINT_TIME = 1.5f;

        [SerializeField]
        private GameObject _locked;
        [SerializeField]
        private GameObject _empty;
        [SerializeField]
        private GameObject _cooking;
        [SerializeField]
        private GameObject _ready;
        [SerializeField]
        private UISimpleButton _buyButton;
        [SerializeField]
        private Text _buyCost;
        [SerializeField]
        private GameObject _buyVideo;
        [SerializeField]
        private UISimpleButton _speedUpButton;
        [SerializeField]
        private UISimpleButton _takeButton;
        [SerializeField]
        private Text _takeText;
        [SerializeField]
        private Text _timer;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _quantity;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _hint;
        [SerializeField]
        private Text _hintText;
        [SerializeField]
        private Image _hintIcon;

        /// <summary>
        /// The prefab's layout: each condition's group holds its own buttons and texts.
        /// </summary>
        private void Awake()
        {
            // Parts are moved under their group so Refresh only has to toggle four groups; a part
            // that is active itself still does not show while its group is hidden.
            Put(_locked, _buyButton, _buyCost, _buyVideo);
            Put(_cooking, _timer, _speedUpButton);
            Put(_ready, _takeButton, _takeText);
            Put(_hint, _hintText, _hintIcon);
            _hint.SetActive(false);
        }

        private static void Put(GameObject group, params UnityEngine.Object[] parts)
        {
            foreach (var part in parts)
            {
                // A part comes either as a GameObject or as a component, and a component is moved
                // through its own transform; worldPositionStays false keeps its local layout under
                // the new parent.
                var child = part is GameObject go ? go.transform : ((Component) part).transform;
                child.SetParent(group.transform, false);
            }
        }

        public void Listen(Action onBuy, Action onSpeedUp, Action onTake)
        {
            _buyButton.Listen(onBuy);
            _speedUpButton.Listen(onSpeedUp);
            _takeButton.Listen(onTake);
        }

        public void Unlisten()
        {
            _buyButton.Unlisten();
            _speedUpButton.Unlisten();
            _takeButton.Unlisten();
        }

        public void Refresh(int condition)
        {
            // -1 turns the whole slot off; any value outside -1 to 3 leaves the slot on with all
            // four groups hidden.
            gameObject.SetActive(condition != -1);
            _locked.SetActive(condition == 0);
            _empty.SetActive(condition == 1);
            _cooking.SetActive(condition == 2);
            _ready.SetActive(condition == 3);
        }

        public void SetCost(int cost, bool video)
        {
            _buyCost.text = cost.ToString();
            // A video price hides the number and shows the video mark instead.
            _buyCost.gameObject.SetActive(!video);
            _buyVideo.SetActive(video);
        }

        public void SetItem(Item item, int quantity, string buttonText)
        {
            _icon.gameObject.SetActive(true);
            _icon.SetSprite(item.Icon);
            _quantity.text = quantity.ToString();
            _takeText.text = buttonText;
        }

        public void ResetItem()
        {
            _icon.gameObject.SetActive(false);
            _quantity.text = string.Empty;
        }

        public void SetTimer(int seconds)
        {
            // 3725 seconds reads 01:02:05; the hh field holds only the hours part, so whole days
            // are not shown, e.g. 90000 seconds reads 01:00:00.
            _timer.text = TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss");
        }

        public void SetBlink(bool blink)
        {
            _animator.SetBool("Blink", blink);
        }

        public void ShowHint(string hint, string icon)
        {
            _hintText.text = hint;
            _hintIcon.SetSprite(icon);
            _hint.SetActive(true);
            DOVirtual.DelayedCall(HINT_TIME, () => _hint.SetActive(false));
        }
    }
}

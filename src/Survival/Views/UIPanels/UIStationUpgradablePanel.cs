/*
 * Drives the screen of an upgradable station: a row of slot views, the chosen recipe block with
 * its cook button, the storage displays and the level bar with its upgrade buttons. Listen wires
 * every button, and each slot's buttons report that slot's index. The controller then pushes state
 * through the per-slot setters, SetRecipe or ShowOpenNewSlot, and SetLevel, SetMaxLevel and
 * SetProgress. Storages are bound to displays in the order ContainerListen first sees them, and
 * that list is kept for the panel's life.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// Panel of an upgradable station: its production slots, the selected recipe with the cook
    /// button, the input and output storages, and the station level with its upgrade progress.
    /// </summary>
    public class UIStationUpgradablePanel : AbstractPanel
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private UISimpleButton _backButton;
        [SerializeField]
        private UIStationSlot[] _slots;
        [SerializeField]
        private GameObject _openNewSlot;

        [Header("Recipe")]
        [SerializeField]
        private GameObject _recipe;
        [SerializeField]
        private Image _resultIcon;
        [SerializeField]
        private Text _resultAmount;
        [SerializeField]
        private Text[] _consume;
        [SerializeField]
        private UISimpleButton _cookButton;
        [SerializeField]
        private Text _cookText;
        [SerializeField]
        private Animator _cookAnimator;

        [Header("Storages")]
        [SerializeField]
        private UIDragContainerDisplay[] _containers;

        [Header("Level")]
        [SerializeField]
        private Text _upgradeCaption;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Text _nextLevel;
        [SerializeField]
        private Image _progress;
        [SerializeField]
        private GameObject _maxLevel;
        [SerializeField]
        private UISimpleButton _upgradeButton;
        [SerializeField]
        private UISimpleButton _upgradeDisabledButton;

        /// <summary>
        /// Registration order of storages; a storage's index here is the index of its display in
        /// _containers.
        /// </summary>
        private readonly List<IStorage> _storages = new List<IStorage>();
        /// <summary>
        /// Set by SetCostBuyCells and read only when a buy button is clicked, so the latest call
        /// decides which buy action runs.
        /// </summary>
        private bool _isFirstBuy;

        /// <summary>
        /// The prefab's layout: the chosen recipe's parts sit in its group, which shows once a recipe
        /// is chosen.
        /// </summary>
        private void Awake()
        {
            // The consume texts are components too, so all recipe parts move in one loop; hiding
            // _recipe then hides them all together.
            foreach (var part in new Component[] { _resultIcon, _resultAmount, _cookButton, _cookText }.Concat(_consume))
            {
                part.transform.SetParent(_recipe.transform, false);
            }

            _recipe.SetActive(false);
            _openNewSlot.SetActive(false);
        }

        public void Listen(string title, Action<int> onCollect, Action onBack, Action onCook, Action<int> onBuy,
            Action<int> onFirstBuy, Action<int> onSpeedUp, Action onUpgradeEnabled, Action onUpgradeDisabled,
            string upgradeCaption)
        {
            _title.text = title;
            _upgradeCaption.text = upgradeCaption;
            _backButton.Listen(onBack);
            _cookButton.Listen(onCook);
            _upgradeButton.Listen(onUpgradeEnabled);
            _upgradeDisabledButton.Listen(onUpgradeDisabled);
            for (var i = 0; i < _slots.Length; i++)
            {
                // A copy of the loop variable, so each slot's closures report that slot's own
                // index rather than the final value of i.
                var index = i;
                _slots[i].Listen(() =>
                {
                    if (_isFirstBuy)
                        onFirstBuy(index);
                    else
                        onBuy(index);
                }, () => onSpeedUp(index), () => onCollect(index));
            }
        }

        public override void Unlisten()
        {
            _backButton.Unlisten();
            _cookButton.Unlisten();
            _upgradeButton.Unlisten();
            _upgradeDisabledButton.Unlisten();
            foreach (var slot in _slots)
            {
                slot.Unlisten();
            }
        }

        /// <summary>
        /// The first storage listened to takes the first display, the next one the second.
        /// </summary>
        public void ContainerListen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage)
        {
            // A storage seen again keeps its display, and a new one takes the next display, so
            // _containers needs at least as many entries as there are distinct storages.
            if (!_storages.Contains(storage))
                _storages.Add(storage);
            var display = _containers[_storages.IndexOf(storage)];
            display.Initialize(storage);
            display.Listen(onClick, onDrag, null);
        }

        public void ContainerUnlisten(IStorage storage)
        {
            // The storage must have gone through ContainerListen first, as with Refresh below;
            // otherwise IndexOf gives -1 and the array index fails.
            _containers[_storages.IndexOf(storage)].Unlisten();
        }

        public void Refresh(IStorage storage)
        {
            _containers[_storages.IndexOf(storage)].Refresh();
        }

        public void ActivateSlot(int index, bool active)
        {
            _slots[index].gameObject.SetActive(active);
        }

        public void RefreshSlot(int index, int condition)
        {
            _slots[index].Refresh(condition);
        }

        public void SetItem(int index, Item item, int quantity, string buttonText)
        {
            _slots[index].SetItem(item, quantity, buttonText);
        }

        public void ResetItem(int index)
        {
            _slots[index].ResetItem();
        }

        public void SetTimer(int index, int seconds)
        {
            _slots[index].SetTimer(seconds);
        }

        public void SetBlink(int index, bool blink)
        {
            _slots[index].SetBlink(blink);
        }

        public void ShowHint(int index, string hint, string icon)
        {
            _slots[index].ShowHint(hint, icon);
        }

        /// <summary>
        /// The first slot is opened for a video; later ones cost dublons.
        /// </summary>
        public void SetCostBuyCells(int cost, bool isFirstBuy)
        {
            _isFirstBuy = isFirstBuy;
            foreach (var slot in _slots)
            {
                // Every slot gets the same price; on a first buy each shows the video mark instead
                // of the number.
                slot.SetCost(cost, isFirstBuy);
            }
        }

        public void ShowOpenNewSlot()
        {
            // The open-new-slot prompt and the recipe block take the same place, so showing one
            // hides the other; SetRecipe does the reverse.
            _recipe.SetActive(false);
            _openNewSlot.SetActive(true);
        }

        public void SetRecipe(StationRecipe recipe, StackContainer container, string buttonText)
        {
            _openNewSlot.SetActive(false);
            _recipe.SetActive(true);
            // Only the first result entry is shown.
            _resultIcon.SetSprite(recipe.Result[0].Item.Icon);
            _resultAmount.text = recipe.Result[0].Amount.ToString();
            for (var i = 0; i < _consume.Length; i++)
            {
                // Each text reads held/needed from the given container, e.g. 3 held of 5 needed
                // gives 3/5; texts past the recipe's ingredient count are cleared, and ingredients
                // past the number of texts are not shown.
                _consume[i].text = i < recipe.Consume.Length
                    ? container.Count(recipe.Consume[i].Item.Uid.Uid) + "/" + recipe.Consume[i].Amount
                    : string.Empty;
            }

            _cookText.text = buttonText;
        }

        public void ResetRecipe()
        {
            _recipe.SetActive(false);
        }

        public void FocusButton(bool focus)
        {
            _cookAnimator.SetBool("Flash", focus);
        }

        public void SetLevel(string level, string nextLevel)
        {
            // Leaves the upgrade buttons as they are; after SetMaxLevel has hidden both,
            // SetProgress must run again to show one of them.
            _maxLevel.SetActive(false);
            _level.text = level;
            _nextLevel.text = nextLevel;
            _nextLevel.gameObject.SetActive(true);
        }

        public void SetMaxLevel()
        {
            _maxLevel.SetActive(true);
            _nextLevel.gameObject.SetActive(false);
            _progress.fillAmount = 1;
            _upgradeButton.gameObject.SetActive(false);
            _upgradeDisabledButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// A full bar enables the upgrade button; before that the disabled one explains how to
        /// get there.
        /// </summary>
        public void SetProgress(float progress)
        {
            // The bar is clamped but the buttons use the raw value: 1.3 fills the bar and shows
            // the upgrade button, while -0.2 leaves the bar empty and shows the disabled one.
            _progress.fillAmount = Mathf.Clamp(progress, 0, 1);
            _upgradeButton.gameObject.SetActive(progress >= 1);
            _upgradeDisabledButton.gameObject.SetActive(progress < 1);
        }
    }
}

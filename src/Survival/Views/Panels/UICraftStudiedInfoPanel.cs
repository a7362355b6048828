/*
 * Displays a selected recipe and switches between five mutually exclusive sub-states, all children
 * of one content object that Awake builds by reparenting serialized parts. A caller wires its
 * callbacks through Listen, calls SetRecipe to fill the name, icon and ingredient slots, and then
 * calls one of the Set… state methods. Each state method goes through ShowState, so only that
 * state's object stays active. SetCraft reads the recipe stored by SetRecipe, so SetRecipe has to
 * come first. The study-complete and refresh callbacks are kept in fields and fired from
 * SetStudyInProgress and the video-button delay; Unlisten clears them and kills that pending
 * delay.
 */
using System;
using Acme.Gui.Abstractions;
using Containers.Controllers;
using DG.Tweening;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// Crafting details of the selected recipe. It shows one state at a time: the building the
    /// recipe needs, the level it needs (with an unlock price), the study button, the study
    /// countdown with its speed-ups, or the craft button with the ingredients in the player's
    /// inventory.
    /// </summary>
    public class UICraftStudiedInfoPanel : AbstractPanel
    {
        /// <summary>
        /// Seconds the video speed-up button stays hidden after StartDisableTimer before it
        /// reappears and the refresh callback runs.
        /// </summary>
        private const float VIDEO_DISABLE_TIME = 3f;
        /// <summary>
        /// Seconds the "+amount" hint stays visible after ShowHint.
        /// </summary>
        private const float HINT_TIME = 1.5f;

        [SerializeField]
        private GameObject _content;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Image _icon;
        /// <summary>
        /// Parallel to _ingredientsHave: slot i pairs with count text i. Awake and SetRecipe index
        /// _ingredientsHave by this array's length, so that array must be at least as long.
        /// </summary>
        [SerializeField]
        private UIUpgradableResultSlot[] _ingredients;
        [SerializeField]
        private Text[] _ingredientsHave;

        [Header("Required building")]
        [SerializeField]
        private GameObject _requiredState;
        [SerializeField]
        private Text _requiredText;

        [Header("Level")]
        [SerializeField]
        private GameObject _levelState;
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private Text _unlockCost;
        [SerializeField]
        private UISimpleButton _unlockButton;

        [Header("Study")]
        [SerializeField]
        private GameObject _studyState;
        [SerializeField]
        private Text _studyTime;
        [SerializeField]
        private UISimpleButton _studyButton;

        [Header("Study in progress")]
        [SerializeField]
        private GameObject _progressState;
        [SerializeField]
        private Text _timeLeft;
        [SerializeField]
        private Text _speedUpCost;
        [SerializeField]
        private Text _videoSpeedUp;
        [SerializeField]
        private UISimpleButton _speedUpGoldButton;
        [SerializeField]
        private UISimpleButton _speedUpVideoButton;

        [Header("Craft")]
        [SerializeField]
        private GameObject _craftState;
        [SerializeField]
        private UISimpleButton _craftButton;
        [SerializeField]
        private GameObject _alreadyHave;
        [SerializeField]
        private Animator _craftAnimator;

        [Header("Hint")]
        [SerializeField]
        private GameObject _hint;
        [SerializeField]
        private Image _hintIcon;
        [SerializeField]
        private Text _hintAmount;

        /// <summary>
        /// Set by SetRecipe and cleared by ResetRecipe; SetCraft reads its ingredients and needs it
        /// set.
        /// </summary>
        private Recipe _recipe;
        private Action _onStudyComplete;
        private Action _refresh;
        /// <summary>
        /// Pending video-button delay, kept so Unlisten can kill it before it re-enables the button
        /// and calls refresh.
        /// </summary>
        private Tween _disableTimer;

        /// <summary>
        /// The prefab's layout: the recipe and its states sit in the content, and each state holds its
        /// own texts and buttons.
        /// </summary>
        private void Awake()
        {
            for (var i = 0; i < _ingredients.Length; i++)
            {
                // Each ingredient slot and its count text become direct children of the content,
                // so hiding the content hides all of them.
                Put(_content, _ingredients[i], _ingredientsHave[i]);
            }

            Put(_content, _name, _description, _icon, _requiredState, _levelState, _studyState, _progressState,
                _craftState);
            Put(_requiredState, _requiredText);
            Put(_levelState, _levelText, _unlockCost, _unlockButton);
            Put(_studyState, _studyTime, _studyButton);
            Put(_progressState, _timeLeft, _speedUpCost, _videoSpeedUp, _speedUpGoldButton, _speedUpVideoButton);
            Put(_craftState, _craftButton, _alreadyHave);
            Put(_hint, _hintIcon, _hintAmount);
            // The panel starts empty until SetRecipe turns the content on.
            _content.SetActive(false);
            _hint.SetActive(false);
        }

        private static void Put(GameObject parent, params UnityEngine.Object[] parts)
        {
            foreach (var part in parts)
            {
                // A GameObject is moved by its own transform; any other part is cast to Component,
                // so a part of another Object type would throw InvalidCastException here.
                var child = part is GameObject go ? go.transform : ((Component) part).transform;
                // Passing false keeps the part's local position, rotation and scale, so the prefab
                // layout is not shifted by the new parent's transform.
                child.SetParent(parent.transform, false);
            }
        }

        /// <summary>
        /// Button callbacks go straight to the buttons; onStudyComplete and refresh are stored and
        /// fired later by SetStudyInProgress and the StartDisableTimer delay.
        /// </summary>
        public void Listen(Action onCraft, Action onNotEnoughLevel, Action onStudy, Action onSpeedUpForGold,
            Action onSpeedUpForVideo, Action onStudyComplete, Action refresh)
        {
            _craftButton.Listen(onCraft);
            _unlockButton.Listen(onNotEnoughLevel);
            _studyButton.Listen(onStudy);
            _speedUpGoldButton.Listen(onSpeedUpForGold);
            _speedUpVideoButton.Listen(onSpeedUpForVideo);
            _onStudyComplete = onStudyComplete;
            _refresh = refresh;
        }

        public override void Unlisten()
        {
            _craftButton.Unlisten();
            _unlockButton.Unlisten();
            _studyButton.Unlisten();
            _speedUpGoldButton.Unlisten();
            _speedUpVideoButton.Unlisten();
            _onStudyComplete = null;
            _refresh = null;
            // Killing the pending delay stops it from re-enabling the video button and calling
            // refresh after the panel has stopped listening.
            if (_disableTimer != null)
            {
                _disableTimer.Kill();
                _disableTimer = null;
            }
        }

        public void ResetRecipe()
        {
            _recipe = null;
            // Only the content is hidden; the state objects keep their active flags until the next
            // state method runs ShowState.
            _content.SetActive(false);
        }

        public void SetRecipe(string name, string description, Recipe recipe)
        {
            _recipe = recipe;
            _content.SetActive(true);
            _name.text = name;
            _description.text = description;
            _icon.SetSprite(recipe.Result.Item.Icon);
            for (var i = 0; i < _ingredients.Length; i++)
            {
                // A slot shows only when the recipe has an ingredient at that index and that
                // ingredient has an item. With 2 ingredients and 4 slots, slots 2 and 3 hide; a
                // null item also hides its slot.
                var shown = i < recipe.Ingredients.Count && recipe.Ingredients[i].Item != null;
                _ingredients[i].gameObject.SetActive(shown);
                // Counts are cleared here and refilled only by SetCraft, so other states show the
                // slots without have/need counts.
                _ingredientsHave[i].text = string.Empty;
                if (shown)
                    _ingredients[i].Set(recipe.Ingredients[i].Item, recipe.Ingredients[i].Amount, true, false);
            }
        }

        public void SetRequiredBuilding(string text)
        {
            ShowState(_requiredState);
            _requiredText.text = text;
        }

        public void SetNotEnoughLevel(string text, int unlockCost)
        {
            ShowState(_levelState);
            _levelText.text = text;
            _unlockCost.text = unlockCost.ToString();
        }

        public void SetStudy(int seconds)
        {
            ShowState(_studyState);
            // The "hh" part is the TimeSpan's Hours component, not its total hours, so 90000
            // seconds (one day and one hour) shows as 01:00:00.
            _studyTime.text = TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// Shows the countdown; when it reaches zero the study is reported as complete.
        /// </summary>
        public void SetStudyInProgress(int secondsLeft, int speedUpCost, string videoSpeedUp)
        {
            ShowState(_progressState);
            // Uses the same format as SetStudy, so the days part is dropped here too.
            _timeLeft.text = TimeSpan.FromSeconds(secondsLeft).ToString(@"hh\:mm\:ss");
            _speedUpCost.text = speedUpCost.ToString();
            _videoSpeedUp.text = videoSpeedUp;
            // The completion fires on every call with secondsLeft at or below zero, not only the
            // first. With no listener, nothing is called.
            if (secondsLeft <= 0 && _onStudyComplete != null)
                _onStudyComplete();
        }

        /// <summary>
        /// Shows the craft button with how many of each ingredient the player has; a unique item
        /// the player already owns cannot be crafted again.
        /// </summary>
        public void SetCraft(StackContainer container, bool alreadyHave)
        {
            ShowState(_craftState);
            // The craft button and the "already have" marker are exclusive: true hides the button
            // and shows the marker.
            _craftButton.gameObject.SetActive(!alreadyHave);
            _alreadyHave.SetActive(alreadyHave);
            // Stops at the shorter of the count texts and the stored recipe's ingredients. Texts
            // past the ingredient count keep the empty value SetRecipe gave them.
            for (var i = 0; i < _ingredientsHave.Length && i < _recipe.Ingredients.Count; i++)
            {
                var ingredient = _recipe.Ingredients[i];
                if (ingredient.Item == null)
                    continue;
                // Shows have/need: 3 in the container against an amount of 5 gives "3/5". The
                // count is looked up by the item's Uid.Uid.
                _ingredientsHave[i].text = container.Count(ingredient.Item.Uid.Uid) + "/" + ingredient.Amount;
            }
        }

        /// <summary>
        /// After a watched video the video button rests for a few seconds, then the panel is
        /// refreshed.
        /// </summary>
        public void StartDisableTimer()
        {
            // The button is hidden at once, before the delay starts.
            _speedUpVideoButton.gameObject.SetActive(false);
            // When the delay ends, the callback first clears the field so a later Unlisten does
            // not kill a finished tween. It then shows the button again and asks the owner to
            // refresh.
            _disableTimer = DOVirtual.DelayedCall(VIDEO_DISABLE_TIME, () =>
            {
                _disableTimer = null;
                _speedUpVideoButton.gameObject.SetActive(true);
                if (_refresh != null)
                    _refresh();
            });
        }

        public void ShowHint(int amount, string icon)
        {
            _hintIcon.SetSprite(icon);
            _hintAmount.text = "+" + amount;
            _hint.SetActive(true);
            // Hides the hint again after HINT_TIME seconds.
            DOVirtual.DelayedCall(HINT_TIME, () => _hint.SetActive(false));
        }

        public void FocusOnButton(bool focus)
        {
            // Sets the craft animator's Flash bool; what plays for it is defined in the animator
            // controller.
            _craftAnimator.SetBool("Flash", focus);
        }

        /// <summary>
        /// Compares references against each of the five states, so passing any other object, or
        /// null, turns all of them off.
        /// </summary>
        private void ShowState(GameObject state)
        {
            _requiredState.SetActive(state == _requiredState);
            _levelState.SetActive(state == _levelState);
            _studyState.SetActive(state == _studyState);
            _progressState.SetActive(state == _progressState);
            _craftState.SetActive(state == _craftState);
        }
    }
}

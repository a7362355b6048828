/*
 * Wraps the HUD quest widget: it forwards a click action to its button and plays Show triggers on
 * separate new-quest and done-quest animators. It also sets the icon sprite and the progress
 * counter.
 */
using System;
using Acme.Gui.Abstractions;
using DefaultNamespace.RatingRaft;
using Other.UISupport;
using Survival.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Quests.UI
{
    public class UINewHudQuestPanel : AbstractPanel
    {
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _questButton;
        [SerializeField] private Image _questIcon;
        [SerializeField] private Animator _newQuestController;
        [SerializeField] private Animator _doneQuestController;
        [SerializeField] private Text _counter;

        /// <summary>
        /// Hashed once per instance so each trigger call avoids a string lookup.
        /// </summary>
        private readonly int SHOW = Animator.StringToHash("Show");

        public void Listen(Action onQuest)
        {
            _questButton.Listen(onQuest);
        }

        public override void Unlisten()
        {
            _questButton.Unlisten();
        }

        public void NewQuest()
        {
            _newQuestController.SetTrigger(SHOW);
        }

        public void DoneQuest()
        {
            _doneQuestController.SetTrigger(SHOW);
        }

        public void Show(bool visible)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // calls that arrive after destruction return instead of throwing.
            if (this == null || gameObject == null)
            {
                return;
            }

            gameObject.SetActive(visible);
        }

        public void SetQuestIcon(string icon)
        {
            if (this == null || gameObject == null)
            {
                return;
            }

            _questIcon.sprite = UISupport.GetSprite(icon);
        }

        public void SetCounter(int value, int max)
        {
            if (this == null || gameObject == null)
            {
                return;
            }

            // Example: value 3 with max 5 shows "3/5". A max of 0 or less clears the text, which
            // hides the counter for quests that have no count.
            if (max > 0)
            {
                _counter.text = value + "/" + max;
            }
            else
            {
                _counter.text = String.Empty;
            }
        }
    }
}

/*
 * Drives the HUD button for the current quest. It shows a counter of completed against needed
 * amounts over the visible conditions, plus the icon of the first visible condition. A tap opens
 * the quests window, or an alert when the current quest's first type is Last. ShowNew performs the
 * same tap logic but passes a callback that shows the "new quest" state. The _new flag is cleared
 * after each tap, counter update or Listen.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Quests.Enums;
using Quests.UI;
using Quests.Signals;
using Survival.Windows;
using UnityEngine;

namespace Quests
{
    public class NewHudQuestManager : Survival.IHud, IPanel
    {
        private readonly UINewHudQuestPanel _view;
        private readonly NewHudQuestManager.Transitions _transitions;
        private readonly QuestsDatabase _quests;
        private readonly QuestSignals _questSignals;

        private QuestEntry _currentQuest;
        private bool _new;

        public NewHudQuestManager(UINewHudQuestPanel view, Transitions transitions, QuestsDatabase quests, QuestSignals questSignals)
        {
            _view = view;
            _transitions = transitions;
            _quests = quests;
            _questSignals = questSignals;
        }

        public string Uid => "NewHudQuestManager";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _new = false;
            _view.Listen(OnQuest);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void SetVisible(bool on)
        {
            _view.Show(on);
        }

        public void ShowNewQuest()
        {
            SetVisible(true);
            _view.NewQuest();
        }

        public void ShowDoneQuest()
        {
            _view.DoneQuest();
        }

        public void ShowNew()
        {
            _new = true;
            OnQuest();
        }

        /// <summary>
        /// The window gets a no-op callback unless the tap comes from ShowNew. For a Last quest, a
        /// real tap shows the "QuestSoon" alert, while a ShowNew call does nothing.
        /// </summary>
        private void OnQuest()
        {
            var action = new System.Action(() => { });
            if (_new)
            {
                action = ShowNewQuest;
            }
            if (_currentQuest != null && _currentQuest.QuestTypes.Count > 0 &&
                _currentQuest.QuestTypes[0].Type == Quest.Type.Last)
            {
                if (!_new)
                {
                    _transitions.AlertPopup.Fire("QuestSoon");
                }
            }
            else
            {
                _transitions.Quests.Fire(action);
            }
            _new = false;
        }

        public void ShowButton(bool visible, QuestEntry questEntry)
        {
            // A Quiet quest hides the button and returns early, leaving the current quest and
            // counter as they were.
            if (visible && questEntry != null)
            {
                var quest = _quests.Get(questEntry.Uid);
                if (quest != null && quest.Quiet)
                {
                    _view.Show(false);
                    return;
                }
            }
            _currentQuest = questEntry;
            _view.Show(visible);
            // The counter is updated even when the button is being hidden, as long as an entry is
            // given.
            if (questEntry != null)
            {
                SetCounter(questEntry);
            }
        }

        /// <summary>
        /// Each visible definition condition adds its Value to the needed total. The entry
        /// condition at the same index adds its Count to the completed total. This relies on the
        /// entry's conditions lining up by index with the definition's, as the QuestEntry
        /// constructor builds them. Each value is truncated before summing. Example: visible values
        /// 5 and 3 with counts 2.7 and 3 give 2 + 3 = 5 of 8.
        /// </summary>
        private void SetCounter(QuestEntry questEntry)
        {
            var quest = _quests.Get(questEntry.Uid);
            if (quest == null)
            {
                return;
            }
            int needValue = 0;
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                if (quest.Conditions[i].Visible)
                {
                    needValue += (int)quest.Conditions[i].Value;
                }
            }
            int complete = 0;
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                if (quest.Conditions[i].Visible)
                {
                    complete += (int)questEntry.Conditions[i].Count;
                }
            }
            _view.SetCounter(complete, needValue);
            ChangeQuestIcon(GetQuestIcon(quest));
            _new = false;
        }

        private void ChangeQuestIcon(string icon)
        {
            _view.SetQuestIcon(icon);
        }

        /// <summary>
        /// Returns the KeyIcon of the first visible condition, or "quest" when no condition is
        /// visible.
        /// </summary>
        public string GetQuestIcon(Quest quest)
        {
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                if (quest.Conditions[i].Visible)
                {
                    return quest.Conditions[i].KeyIcon;
                }
            }
            return "quest";
        }

        /// <summary>
        /// Holds the window-opening signals: the quests window takes a callback, and the alert
        /// popup takes a message key.
        /// </summary>
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<QuestsManager, Action> Quests;
            public readonly Acme.Gui.Signals.OpenSignal<AlertPopupManager, string> AlertPopup;

            public Transitions(WindowsController window)
            {
                Quests = window.Window<QuestsManager, Action>();
                AlertPopup = window.Window<AlertPopupManager, string>();
            }
        }
    }
}

/*
 * Connects quest entries to the quest window manager and the HUD: starting adds an entry to the
 * window and shows the HUD button and new-quest markers, refreshing updates both, and finishing
 * marks it done and hides the HUD. The HUD button shows whenever the QuestStartUid observer holds
 * a value, and done callbacks are passed straight to the window manager.
 */
using Observer;
using System;
using Zenject;
using Survival.Windows.Panels;

namespace Quests
{
    public class QuestStarter : IInitializable
    {
        private readonly QuestsNewManager _questsManager;
        private readonly NewHudQuestManager _hudManager;
        private Observer.Interfaces.IObserver<string> _questUid;

        public QuestStarter(QuestsNewManager questManager,ObserverManager observerManager, NewHudQuestManager hudManager)
        {
            _questsManager = questManager;
            _hudManager = hudManager;
            _questUid = observerManager.GetObserver<string>("QuestStartUid");
        }
        public void Listen(Action<Quest> onDone)
        {
            _questsManager.ListenDone(onDone);
        }
        public void AddQuestToWindow(QuestEntry entry)
        {
            _questsManager.StartQuest(entry);
            _hudManager.ShowButton(ShowButton(), entry);
            _hudManager.ShowNewQuest();
            _hudManager.ShowNew();
        }
        public void RefreshQuest(QuestEntry entry)
        {
            _questsManager.RefreshQuest(entry);
            _hudManager.ShowButton(ShowButton(), entry);
        }
        public void DoneQuest(QuestEntry entry)
        {
            _questsManager.DoneQuest(entry);
            _hudManager.SetVisible(false);
        }
        public void Initialize()
        {
            _hudManager.ShowButton(ShowButton(), null);
        }

        /// <summary>
        /// True once QuestManager.Awake has published a uid to the shared key.
        /// </summary>
        private bool ShowButton()
        {
            return _questUid.Value != null;
        }
    }
}

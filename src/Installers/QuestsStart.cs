using Acme.Gui;
using Quests;
using Survival.Windows.Panels;
using Things.Models;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Starts the quests of the loaded game: gives the rewards their items, loads the started
    /// quests, attaches the HUD quest panels and text message, and resumes the tutorial and the
    /// region quest line.
    /// </summary>
    public class QuestsStart : IInitializable
    {
        private readonly QuestsDatabase _db;
        private readonly Items _items;
        private readonly QuestManager _questManager;
        private readonly TutorialManager _tutorialManager;
        private readonly RegionQuestLineManager _regionQuestLine;
        private readonly UIHudController _hud;
        private readonly NewHudQuestManager _questButton;
        private readonly HudQuestManager _questPanel;
        private readonly TextMessageManager _textMessage;

        public QuestsStart(QuestsDatabase db, Items items, QuestManager questManager, TutorialManager tutorialManager,
            RegionQuestLineManager regionQuestLine, UIHudController hud, NewHudQuestManager questButton,
            HudQuestManager questPanel, TextMessageManager textMessage)
        {
            _db = db;
            _items = items;
            _questManager = questManager;
            _tutorialManager = tutorialManager;
            _regionQuestLine = regionQuestLine;
            _hud = hud;
            _questButton = questButton;
            _questPanel = questPanel;
            _textMessage = textMessage;
        }

        public void Initialize()
        {
            _db.Inject(_items);
            _questManager.Load();
            _hud.Attach(_questButton);
            _hud.Attach(_questPanel);
            _hud.Attach(_textMessage);
            _tutorialManager.Load();
            _regionQuestLine.Load();
        }
    }
}

/*
 * Presents the swim-to-anchor popup and carries out the move. Open stores the anchor and fills the
 * title, zero cost and trip time. Swim moves the map to the stored anchor, then goes back and
 * closes the map interface. Independently, each quest step signal flashes the swim button when
 * that step targets an anchor, unless training is stopped.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Quests;
using Quests.Signals;
using Survival.GlobalMap.MapView.PopWindows.DefaultNamespace.Survival.Islands.View.Windows.View;
using Survival.GlobalMap.MapView.MapWindowInterface;
using DefaultNamespace.Survival.StopTraining;
using UnityEngine;

namespace Survival.GlobalMap.MapView.PopWindows
{
    public class AnchorSwimManager : AbstractWindowManager, IPopUp, IOpen<int>
    {
        private readonly AnchorSwimWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly GlobalMapManager _globalMapManager;
        private readonly MapWindowInterfaceManager _mapWindowInterfaceManager;
        private readonly QuestSignals _questSignals;
        private readonly QuestsDatabase _quests;
        private readonly StopTrainingManager _stopTrainingManager;

        /// <summary>
        /// Set by Open and read by OnSwim, so Open must run before the swim button is used.
        /// </summary>
        private int _anchor;
       

        public AnchorSwimManager(AnchorSwimWindow view, OnBack onBack, LocalizationManager localizationManager, 
            GlobalMapManager globalMapManager, MapWindowInterfaceManager mapWindowInterfaceManager, QuestSignals questSignals, QuestsDatabase quests,
            StopTrainingManager stopTrainingManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _globalMapManager = globalMapManager;
            _mapWindowInterfaceManager = mapWindowInterfaceManager;
            _questSignals = questSignals;
            _quests = quests;
            _stopTrainingManager = stopTrainingManager;

            // Subscribed for the manager's whole lifetime, so the flash state tracks quest steps
            // even while the window is closed.
            _questSignals.QuestStepStart.Listen(OnQuestStepStart);
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnSwim);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// The localization lookup returns "Exception" for a missing name. In that case the title
        /// falls back to the MapWindow "Anchor" word plus the number, for example "Anchor 7".
        /// </summary>
        public void SetDescription(int anchor)
        {
            var title = _localizationManager.Get("Region", anchor + ".Name") == "Exception"
                ? $"{_localizationManager.Get("MapWindow", "Anchor")} {anchor}"
                : _localizationManager.Get("Region", anchor + ".Name");
            var label = _localizationManager.Get("Region", anchor + ".Description");
            _view.SetDescriptions(title, label);
        }

        private void OnSwim()
        {
            Debug.Log("swim to anchor!!!");
            _globalMapManager.MoveToAnchor(_anchor);
            OnClose();
            _mapWindowInterfaceManager.Close();
        }

        public void Open(int anchor)
        {
            _anchor = anchor;
            SetDescription(anchor);
            _view.SetCost(0, 0);
            _view.SetTime(_globalMapManager.GetAnchorTripTime(anchor));
        }

        private void OnQuestStepStart(string questName, int step)
        {
            if (_stopTrainingManager.IsStop)
            {
                _view.SetFlashButton(false);
                return;
            }
            var quest = _quests.Get(questName);
            // Flashing needs a known quest, a step inside its QuestTypes and an Anchor type at
            // that step; any other case turns the flash off.
            if (quest == null || quest.QuestTypes.Count == 0 || step >= quest.QuestTypes.Count ||  quest.QuestTypes[step].Type != Quest.Type.Anchor)
            {
                _view.SetFlashButton(false);
            }
            else
            {
                _view.SetFlashButton(true);
            }
        }
    }
}

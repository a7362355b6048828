using Quests;
using Quests.Signals;
using Quests.UI;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of the quests and the tutorial.
    /// </summary>
    public class QuestsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInstance(Resources.Load<QuestsDatabase>("QuestsDatabase"));
            Container.Bind<QuestSignals>().AsSingle();
            Container.Bind<QuestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestsNewManager>().AsSingle();
            Container.Bind<UINewQuestsPanel>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInterfacesAndSelfTo<NewHudQuestManager>().AsSingle();
            Container.Bind<UINewHudQuestPanel>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInstance(new TutorialManager.Settings("Quest00"));
            Container.Bind<TutorialManager>().AsSingle();
            Container.Bind<RegionQuestLineManager>().AsSingle();
            Container.Bind<EventQuestStarter>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<QuestTextMessage>().AsSingle();
            Container.BindInterfacesAndSelfTo<TextMessageManager>().AsSingle();
            Container.Bind<UITextMessagePanel>().FromNewComponentOnNewGameObject().AsSingle();

            // After the journal is loaded and before the quest button is set and the HUD quest
            // panel looks at the started quests.
            Container.BindInterfacesTo<QuestsStart>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestStarter>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudQuestManager>().AsSingle();
            Container.Bind<UIHudQuestPanel>().FromNewComponentOnNewGameObject().AsSingle();
        }
    }
}

using System;
using Construct.Controllers;
using Construct.Model;
using LoadLevelManager.Signals;
using Observer;
using Quests;
using Quests.Signals;
using Quests.UI;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Views;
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
            Container.Bind<QuestManager>().FromMethod(c => c.Container.Instantiate<QuestManager>(
                Borrow(c.Container, OwnBuilder), Borrow(c.Container, OwnPlaces))).AsSingle();
            Container.BindInterfacesAndSelfTo<QuestsNewManager>().AsSingle();
            Container.Bind<UINewQuestsPanel>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInterfacesAndSelfTo<NewHudQuestManager>().AsSingle();
            Container.Bind<UINewHudQuestPanel>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInstance(new TutorialManager.Settings("Quest00"));
            Container.Bind<TutorialManager>().FromMethod(c => c.Container.Instantiate<TutorialManager>(
                Borrow(c.Container, OwnPlaces))).AsSingle();
            Container.Bind<RegionQuestLineManager>().AsSingle();
            Container.Bind<EventQuestStarter>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<QuestTextMessage>().AsSingle();

            // After the journal is loaded and before the quest button is set and the HUD quest
            // panel looks at the started quests.
            Container.BindInterfacesTo<QuestsStart>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestStarter>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudQuestManager>().FromMethod(c => new HudQuestManager(
                c.Container.Resolve<UIHudQuestPanel>(), c.Container.Resolve<QuestManager>(),
                c.Container.Resolve<QuestsDatabase>(), c.Container.Resolve<QuestChange>(),
                c.Container.Resolve<ObserverManager>(), c.Container.Resolve<QuestDone>(),
                c.Container.TryResolve<MovementController>(), c.Container.Resolve<TutorialManager>(),
                c.Container.Resolve<UnloadLevel>())).AsSingle();
            Container.Bind<UIHudQuestPanel>().FromNewComponentOnNewGameObject().AsSingle();
        }

        // The builder, the sea map's places and the player's movement are bound by the crafting,
        // islands and HUD installers; until they are, the quests make their own.
        private Builder _builder;
        private AvailablePlacesManager _places;

        private static T Borrow<T>(DiContainer container, Func<DiContainer, T> own) where T : class
        {
            return container.TryResolve<T>() ?? own(container);
        }

        private Builder OwnBuilder(DiContainer container)
        {
            return _builder ??= container.Instantiate<Builder>(new GraphicsSetting(),
                new GameObject("WoodChop").AddComponent<WoodChop>(), new PlayerPositionManager());
        }

        private AvailablePlacesManager OwnPlaces(DiContainer container)
        {
            return _places ??= container.Instantiate<AvailablePlacesManager>(new IslandsGenerator());
        }
    }
}

/*
 * Registers the scene's services with Zenject as singletons. These include every signal class
 * found by reflection, every nested Transitions class, ScriptableObject settings, the backpack,
 * belt and combined containers, and the managers. Zenject resolves only after all bindings are in,
 * so the order of calls here does not matter. The NonLazy bindings are created at scene start
 * rather than on first use.
 */
using System;
using System.Linq;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Joys;
using Acme.Utils;
using Construct.Replace.Signals;
using Containers;
using Adrvertise;
using DamageSystem;
using DefaultNamespace;
using Containers.Controllers;
using Containers.Models;
using Dialogs.Signals;
using Dublons;
using Dublons.Signals;
using ItemsPurchase;
using ItemsPurchase.Signals;
using LoadLevelManager;
using Observer;
using Other;
using Save.Models;
using Setting.Models;
using Spreadsheets;
using Statistics;
using Survival.Ai.Enemy.Models;
using Survival.Controllers;
using Survival.Drag;
using Survival.GlobalMap.Data;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the core of the "Game" scene: its signals, data, containers, statistics, coins, the
    /// window stack, the HUD and the start.
    /// </summary>
    public class GameInstaller : MonoInstaller
    {
        /// <summary>
        /// Cell counts of the two storages built by Stack. The combined container therefore has 6 +
        /// 12 = 18 cells.
        /// </summary>
        public const int BackpackSize = 12;
        public const int BeltSize = 6;

        public override void InstallBindings()
        {
            DeclareSignals();
            BindTransitions();

            Asset<Items>("Items");
            Asset<PlayerLevels>("PlayerLevels");
            Asset<StatusesSettings>("StatusesSettings");
            Asset<Stations>("Stations");
            Asset<GameSettings>("GameSettings");
            Asset<Constructions>("Constructions");
            Asset<ItemGenerator>("ItemGenerator");
            Asset<Pickables>("Pickables");
            Asset<ExtendableBackpackSettings>("ExtendableBackpackSettings");
            Asset<AnchorsTrip>("AnchorsTrip");
            Asset<ArmsData>("ArmsData");
            Asset<WeaponModels>("WeaponModels");
            Asset<Survival.Models.DropContainers>("DropContainers");
            Asset<Drops>("Drops");
            Asset<DropPrefabs>("DropPrefabs");
            Asset<EnemiesOnIslands>("EnemiesOnIslands");
            Asset<IslandsSystem>("IslandsSystem");
            Asset<IAPsDataBase>("IAPsDataBase");
            Asset<StationManager.Settings>("StationsSettings");

            Container.Bind<ContainersFactory>().AsSingle();
            // Backpack and Belt are told apart by id, and each gets its own storage made by
            // ContainersFactory.
            Container.Bind<StackContainer>().WithId("Backpack")
                .FromMethod(c => Stack(c.Container, "Backpack", BackpackSize)).AsSingle();
            Container.Bind<StackContainer>().WithId("Belt")
                .FromMethod(c => Stack(c.Container, "Belt", BeltSize)).AsSingle();
            // These ids give the very storage object the matching container works on, so a change
            // made through either one is seen by both.
            Container.Bind<IStorage>().WithId("Backpack")
                .FromMethod(c => c.Container.ResolveId<StackContainer>("Backpack").Storage).AsSingle();
            Container.Bind<IStorage>().WithId("Belt")
                .FromMethod(c => c.Container.ResolveId<StackContainer>("Belt").Storage).AsSingle();
            // Combines the same two storage objects with the belt first. Indexes 0 to 5 select
            // belt cells and 6 to 17 backpack cells, Put fills belt cells before backpack ones,
            // and Remove empties backpack cells first. The cast is needed because the constructor
            // takes Storage while the Storage property returns IStorage.
            Container.Bind<StackContainer>().FromMethod(c => new StackContainer(c.Container.Resolve<Items>(),
                (Storage) c.Container.ResolveId<StackContainer>("Belt").Storage,
                (Storage) c.Container.ResolveId<StackContainer>("Backpack").Storage)).AsSingle();
            Container.Bind<SelectionManager>().AsSingle();

            Container.Bind<PlayerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
            Container.Bind<StationManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.Bind<AdvertiseSplash>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<AnalyticsRaft>().AsSingle();
            Container.BindInstance(new AudioMixer());
            Container.Bind<DamageManager>().AsSingle();
            Container.Bind<RedMarkManager>().AsSingle();
            Container.Bind<ReplaceSignals>().AsSingle();
            Container.Bind<TextMessageSignals>().AsSingle();
            Container.Bind<Coordinates>().AsSingle();
            Container.Bind<Building>().AsSingle();
            Container.Bind<StatisticsManager>().AsSingle().NonLazy();
            Container.Bind<ObserverManager>().AsSingle();
            // DublonsManager subscribes to the coin signals in its constructor. NonLazy makes
            // those subscriptions exist from scene start, even if nothing ever asks for the
            // manager.
            Container.Bind<DublonsManager>().AsSingle().NonLazy();
            Container.Bind<DublonSignals>().AsSingle();
            Container.Bind<DialogSignals>().AsSingle();
            Container.Bind<Consumator>().AsSingle();
            Container.Bind<LevelManager>().AsSingle();
            Container.Bind<Loading>().AsSingle();
            Container.Bind<SaveGameManager>().AsSingle();
            Container.Bind<Arms>().AsSingle();
            Container.Bind<Caster>().AsSingle();
            Container.Bind<HorizontalPlane>().AsSingle();
            Container.BindInterfacesTo<Stepper>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameTimer>().AsSingle();

            Container.Bind<WindowsController>().AsSingle();
            Container.Bind<UIHudController>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<JoysPlayerSettings>().AsSingle();

            Container.BindInterfacesAndSelfTo<GameStart>().AsSingle();
        }

        /// <summary>Declares every signal of the game and of the framework.</summary>
        private void DeclareSignals()
        {
            // Scans the game assembly and the windows framework's assembly. Abstract and open
            // generic types are left out, since only concrete classes can be made as singletons.
            // The two excluded types are bound elsewhere, and binding them here as well would give
            // one type two bindings.
            var signals = new[] { typeof(GameInstaller).Assembly, typeof(WindowsController).Assembly }
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && IsSignal(t))
                .Except(new[] { typeof(TryRemoveItems), typeof(TryRemoveStatus) }); // ItemsPurchaseInstaller's
            foreach (var signal in signals)
            {
                Container.Bind(signal).AsSingle();
            }
        }

        /// <summary>Binds the Transitions (the windows a manager opens) of every manager.</summary>
        private void BindTransitions()
        {
            // Finds every nested class named Transitions in the game assembly, whatever class it
            // sits in, and binds one instance of each.
            var transitions = typeof(GameInstaller).Assembly.GetTypes()
                .Where(t => t.IsNested && t.Name == "Transitions" && !t.IsAbstract)
                .Except(new[] { typeof(ItemsPurchaseManager.Transitions) }); // ItemsPurchaseInstaller's
            foreach (var transition in transitions)
            {
                Container.Bind(transition).AsSingle();
            }
        }

        private static bool IsSignal(Type type)
        {
            // Walks the whole base chain, so indirect derivation counts too. Matching the name
            // prefix covers Signal with any number of type arguments. For example,
            // DublonSubtract's base has five arguments and is named Signal`5.
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.Namespace == "Zenject" && t.Name.StartsWith("Signal`"))
                {
                    return true;
                }
            }

            return false;
        }

        private void Asset<T>(string name) where T : ScriptableObject
        {
            // Loads the asset by name from a Resources folder and binds that one loaded instance
            // for type T.
            Container.BindInstance(Resources.Load<T>(name));
        }

        private static StackContainer Stack(DiContainer container, string uid, int size)
        {
            // The uid given to the storage is the same string as the container's binding id.
            return container.Resolve<ContainersFactory>().Stack(new Storage.Settings
            {
                Uid = uid,
                Size = size,
                Resizable = true
            });
        }
    }
}

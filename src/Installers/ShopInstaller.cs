using Boxes;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of coins, purchases, ads, boxes, storage, death and respawn.
    /// </summary>
    public class ShopInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInstance(Resources.Load<BoxSettings>("BoxSettings"));

            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.Bind<UIRegularIAPsPanel>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInterfacesAndSelfTo<ChestManagerExtendable>().AsSingle();
            Container.Bind<UIChestPanelExtendable>().FromNewComponentOnNewGameObject().AsSingle();

            // The lottery window the window stack opens is the one the stepper steps; its view starts hidden.
            CraftingInstaller.Panel<LotteryBoxWindowManager, UILotteryBoxWindow>(Container);

            Container.BindInterfacesTo<ShopStart>().AsSingle();
        }
    }
}

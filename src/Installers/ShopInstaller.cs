using Boxes;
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

            Container.BindInterfacesTo<ShopStart>().AsSingle();
        }
    }
}

/*
 * Installs the item-purchase bindings. It declares the TryRemoveItems and TryRemoveStatus signals
 * and binds ItemsPurchaseManager as a single instance that is created when the container starts,
 * because it is marked NonLazy. Its Transitions are bound as a single instance too.
 */
using ItemsPurchase.Signals;
using Zenject;

namespace ItemsPurchase
{
    public class ItemsPurchaseInstaller
        : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<TryRemoveItems>();
            Container.DeclareSignal<TryRemoveStatus>();
            Container.BindInterfacesAndSelfTo<ItemsPurchaseManager>()
                .AsSingle()
                .NonLazy();
            Container.BindInterfacesAndSelfTo<ItemsPurchaseManager.Transitions>()
                .AsSingle();
        }
    }
}

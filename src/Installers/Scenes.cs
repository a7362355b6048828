using ItemsPurchase;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// The installers of the project context and of each scene, as Unity's scenes and the project
    /// context prefab hold them.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            ProjectContext.Register(() => new IInstaller[] { Mono<ProjectInstaller>() });
            SceneContext.Register("Game", () => new IInstaller[]
            {
                Mono<GameInstaller>(),
                Mono<HudInstaller>(),
                Mono<QuestsInstaller>(),
                Mono<CraftingInstaller>(),
                Mono<ShopInstaller>(),
                Mono<IslandsInstaller>(),
                Mono<InteractionInstaller>(),
                Mono<ItemsPurchaseInstaller>(),
                Resources.Load<LocalPushSettingsInstaller>("LocalPushSettings")
            });
            SceneContext.Register("GameOver", () => new IInstaller[]
            {
                Mono<GameInstaller>(),
                Mono<GameOverInstaller>()
            });
        }

        private static T Mono<T>() where T : MonoInstaller
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}

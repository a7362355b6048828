using ItemsPurchase;
using Other.UISupport;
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
        private static bool _atlases;

        public static void Register()
        {
            ProjectContext.Register(() => new IInstaller[] { Mono<ProjectInstaller>(), Atlases() });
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
        }

        /// <summary>
        /// The sprite table is static, as in Unity, where the project context fills it once a run.
        /// </summary>
        private static IInstaller Atlases()
        {
            if (_atlases)
            {
                return Mono<MonoInstaller>();
            }

            _atlases = true;
            return Resources.Load<UIAtlases>("Atlases");
        }

        private static T Mono<T>() where T : MonoInstaller
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}

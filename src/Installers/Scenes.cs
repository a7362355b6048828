using System.Collections.Generic;
using System.Linq;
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
            ProjectContext.Register(() => new IInstaller[] { Mono<ProjectInstaller>() }.Concat(Atlases()));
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

        /// <summary>
        /// The sprite table (UIAtlases) is static and filled once per run of the app, as Unity's project
        /// context does; the host and the tests may build the project context again in one process.
        /// </summary>
        private static IEnumerable<IInstaller> Atlases()
        {
            if (_atlases)
            {
                yield break;
            }

            _atlases = true;
            yield return Resources.Load<UIAtlases>("Atlases");
        }

        private static T Mono<T>() where T : MonoInstaller
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}

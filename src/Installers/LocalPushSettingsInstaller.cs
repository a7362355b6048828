/*
 * A Unity asset, created from the LocalPush/Settings menu, that binds its serialized
 * LocalPushManager.Settings into the Zenject container for injection.
 */
using Push.Local;
using UnityEngine;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(fileName = "LocalPushSettings", menuName = "LocalPush/Settings")]
    public class LocalPushSettingsInstaller : ScriptableObjectInstaller<LocalPushSettingsInstaller>
    {
        [SerializeField] private LocalPushManager.Settings _settings;

        public override void InstallBindings()
        {
            Container.BindInstance(_settings);
        }
    }
}

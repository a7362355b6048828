/*
 * ScriptableObject asset, made through the Survival asset menu, that holds one serialized
 * MovementController.Settings block. MovementController reads it once in its constructor.
 */
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// Настройки для MovementController.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/MovementControllerSettings", fileName = "MovementControllerSettings")]
    public class MovementControllerSettings : ScriptableObject
    {
        [SerializeField] private MovementController.Settings _settings = null;

        public MovementController.Settings Settings
        {
            get { return _settings; }
        }
    }
}

using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// Просто маленькая болванка для подгрузки моделей. Требуется опустить под воду.
    /// Плоскость должна быть строго на нуле!
    /// </summary>
    public class Dummy : MonoBehaviour
    {
        /// <summary>
        /// Sets the world position, not the local position, so the parent transform does not affect
        /// it.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }
    }
}

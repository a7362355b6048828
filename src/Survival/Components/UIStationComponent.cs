using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// Marks a placed construction as a station. Station is its kind (e.g. "WaterStorage"); Uid
    /// starts as the kind and the builder makes it unique per placed piece.
    /// </summary>
    public class UIStationComponent : MonoBehaviour
    {
        [SerializeField] private string _station;
        [SerializeField] private string _uid;

        public string Station => _station;

        public string Uid
        {
            get => _uid;
            set => _uid = value;
        }
    }
}

using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Components
{
    /// <summary>
    /// Marks a placed construction as a station. Station is its kind (e.g. "WaterStorage"); Uid
    /// starts as the kind and the builder makes it unique per placed piece. A tap on it opens it.
    /// </summary>
    public class UIStationComponent : MonoBehaviour
    {
        [SerializeField] private string _station;
        [SerializeField] private string _uid;

        [Inject] private OpenStation _openStation;

        public string Station => _station;

        public string Uid
        {
            get => _uid;
            set => _uid = value;
        }

        private void OnMouseUpAsButton()
        {
            _openStation.Fire(this);
        }
    }
}

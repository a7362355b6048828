using Manufactures;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// Sits on a collecting station (a net, a rain catcher) and carries the uid of the station
    /// whose collector it is; it runs that station's manufacture a whole second at a time, on the
    /// station's first recipe when none is chosen.
    /// </summary>
    public class CollectorController : MonoBehaviour
    {
        [Inject] private StationManager _stationManager;

        private float _time;

        public string Uid { get; set; }

        private void Update()
        {
            _time += Time.deltaTime;
            if (_time < 1f)
                return;

            var seconds = (int) _time;
            _time -= seconds;
            var instance = _stationManager.FindInstance(Uid);
            if (instance == null || instance.Recipes.Count == 0)
                return;

            if (instance.Manufacture.Recipe == null)
                instance.Manufacture.Recipe = instance.Recipes[0];
            if (instance.Manufacture is Fabric fabric)
                fabric.Execute(seconds);
            else if (instance.Manufacture is Collector collector)
                collector.Execute(seconds);
            instance.StorageOutput.Fire();
        }
    }
}

using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// Sits on a collecting station (a net, a rain catcher) and carries the uid of the station
    /// whose collector it is.
    /// </summary>
    public class CollectorController : MonoBehaviour
    {
        public string Uid { get; set; }
    }
}

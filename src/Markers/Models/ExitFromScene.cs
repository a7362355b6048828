using UnityEngine;

namespace Markers.Models
{
    /// <summary>
    /// The way back from an island to the raft; enabled once the player has landed.
    /// </summary>
    public class ExitFromScene : MonoBehaviour
    {
    }
}

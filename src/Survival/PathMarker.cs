using UnityEngine;

namespace Survival
{
    /// <summary>
    /// A dot of the travelled path drawn on the sea map.
    /// </summary>
    public class PathMarker : MonoBehaviour
    {
    }
}

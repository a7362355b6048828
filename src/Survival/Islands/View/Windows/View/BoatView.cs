using UnityEngine;

namespace Survival.Islands.View.Windows.View
{
    /// <summary>
    /// The place on an island where the player's boat is moored.
    /// </summary>
    public class BoatView : MonoBehaviour
    {
    }
}

using UnityEngine;

namespace Survival.Windows
{
    /// <summary>
    /// Marks the construction the player boards to sail.
    /// </summary>
    public class UIBoatComponent : MonoBehaviour
    {
    }
}

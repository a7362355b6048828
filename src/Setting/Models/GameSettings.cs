using UnityEngine;

namespace Setting.Models
{
    /// <summary>
    /// The game's settings asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Setting/GameSettings", fileName = "GameSettings")]
    public class GameSettings : ScriptableObject
    {
    }
}

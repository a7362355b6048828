using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Marks a chest prefab: Uid names its drop table, Type is the chest kind the island gave it.
    /// </summary>
    public class DropContainerComponent : MonoBehaviour
    {
        [SerializeField] private string _uid;

        public DropContainers.Type Type { get; set; }

        public string Uid => _uid;
    }
}

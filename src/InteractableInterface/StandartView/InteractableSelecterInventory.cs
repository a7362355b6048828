using UnityEngine;

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// Highlight frame drawn over the inventory cell a quest step points at; panels move it under
    /// themselves.
    /// </summary>
    public class InteractableSelecterInventory : MonoBehaviour
    {
    }
}

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// Interactable inventory cell a quest step can point at.
    /// </summary>
    public class InteractableComponentInventory : InteractableComponent
    {
    }
}

using Zenject;

namespace InteractableInterface.Signals
{
    /// <summary>
    /// The set of interactable interface elements on screen changed (a window or panel opened).
    /// </summary>
    public class UpdateInterfaceTree : Signal<UpdateInterfaceTree> { }
}

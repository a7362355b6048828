using Zenject;

namespace DropContainers.Models
{
    /// <summary>
    /// The opened container is taken off its island's list.
    /// </summary>
    public class RemoveDropContainer : Signal<RemoveDropContainer> { }

    /// <summary>
    /// The opened container's object is destroyed.
    /// </summary>
    public class DestroyDropContainer : Signal<DestroyDropContainer> { }
}

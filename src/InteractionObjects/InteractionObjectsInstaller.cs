using Zenject;

namespace InteractionObjects
{
    /// <summary>
    /// Holds the signal of the interaction objects.
    /// </summary>
    public class InteractionObjectsInstaller
    {
        /// <summary>
        /// Turns on the interaction object with the given uid.
        /// </summary>
        public class InteractionEnable : Signal<string, InteractionEnable> { }
    }
}

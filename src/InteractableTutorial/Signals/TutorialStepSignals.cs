using System.Collections.Generic;
using Quests;
using Zenject;

namespace InteractableTutorial.Signals
{
    /// <summary>
    /// A quest (by uid) asks to lead the player through these interface steps.
    /// </summary>
    public class RegisterTutorialStep : Signal<string, List<SelectSteps>, RegisterTutorialStep> { }

    /// <summary>
    /// The quest's interface steps are over.
    /// </summary>
    public class UnregisterTutorialStep : Signal<UnregisterTutorialStep> { }
}

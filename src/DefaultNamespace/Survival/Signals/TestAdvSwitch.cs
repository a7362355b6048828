using Zenject;

namespace DefaultNamespace.Survival.Signals
{
    /// <summary>
    /// Test switch for ads: true turns them on, false off.
    /// </summary>
    public class TestAdvSwitch : Signal<bool, TestAdvSwitch> { }
}

using System.Collections.Generic;
using Spreadsheets.Stepables;
using Zenject;

namespace Spreadsheets
{
    /// <summary>
    /// Each frame steps every bound IStepable that is not paused.
    /// </summary>
    public class Stepper : ITickable
    {
        private readonly List<IStepable> _stepables;

        public Stepper(List<IStepable> stepables)
        {
            _stepables = stepables;
        }

        public void Tick()
        {
            foreach (var stepable in _stepables)
            {
                if (!stepable.IsPaused)
                {
                    stepable.Step();
                }
            }
        }
    }
}

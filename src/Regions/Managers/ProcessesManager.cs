using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Windows;

namespace Regions.Managers
{
    /// <summary>
    /// Counts the crafting processes running in all stations at once and refuses a new one past the
    /// limit. A process is kept as the moment it ends.
    /// </summary>
    public class ProcessesManager
    {
        public const int Limit = 3;

        private readonly List<DateTime> _ends = new List<DateTime>();
        private readonly OpenSignal<AlertPopupManager, string> _alert;

        public ProcessesManager(WindowsController windows)
        {
            _alert = windows.Window<AlertPopupManager, string>();
        }

        public void StartProcess(long seconds)
        {
            _ends.Add(DateTime.Now.AddSeconds(seconds));
        }

        /// <summary>
        /// Removes the process that ends closest to the given remaining time.
        /// </summary>
        public void RemoveProcessByTime(long seconds)
        {
            if (_ends.Count == 0)
            {
                return;
            }

            var end = DateTime.Now.AddSeconds(seconds);
            var nearest = _ends[0];

            foreach (var e in _ends)
            {
                if (Math.Abs((e - end).Ticks) < Math.Abs((nearest - end).Ticks))
                {
                    nearest = e;
                }
            }

            _ends.Remove(nearest);
        }

        public bool IsLimit()
        {
            _ends.RemoveAll(e => e <= DateTime.Now);
            return _ends.Count >= Limit;
        }

        public void ShowNeedMore()
        {
            _alert.Fire("ProcessesLimit");
        }
    }
}

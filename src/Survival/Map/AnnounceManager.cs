/*
 * Keeps the data service, the statistics manager and a transition for the updates-announce window.
 * Its Anounce method opens that window by firing the transition's signal.
 */
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DG.Tweening;
using JetBrains.Annotations;
using Statistics;
using Statistics.Models;
using Survival.Windows;
using Zenject;

namespace Survival.Map
{
    public class AnnounceManager 
    {
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly StatisticsManager _statistics;
        private readonly MapSignals.ZoomIn _zoomIn;
        private bool _anounceOpened;
        
        
        public AnnounceManager(IDataService dataService,
                               Transitions transitions,
                               StatisticsManager statistics)
        {
            _dataService = dataService;
            _transitions = transitions;
            _statistics = statistics;
        }

        public void Initialize()
        {
        }

        private void Anounce()
        {
            _transitions.Announce.Fire();
        }

        /// <summary>
        /// Built by the injector with the windows controller. The signal it creates opens the
        /// UpdatesAnnounceManager window when fired.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<UpdatesAnnounceManager> Announce;

            [Inject]
            public Transitions(WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }
    }
}

// Replacement for the maker's analytics (Acme.Analytics): each event is recorded (stand-in-only Events, for tests)
// and printed to the log.
using System.Collections.Generic;
using Acme.Analytics.Events;
using Newtonsoft.Json;
using UnityEngine;

namespace Acme.Analytics.Events
{
    /// One recorded analytics event.
    public class AnalyticsEvent
    {
        public AnalyticsEvent(string name, Dictionary<string, object> parameters)
        {
            Name = name;
            Parameters = parameters ?? new Dictionary<string, object>();
        }

        public string Name { get; }

        public Dictionary<string, object> Parameters { get; }
    }
}

namespace Acme.Analytics
{
    public class AnalyticsManager
    {
        private readonly List<AnalyticsEvent> _events = new List<AnalyticsEvent>();

        /// Stand-in-only: the events sent so far, oldest first.
        public IReadOnlyList<AnalyticsEvent> Events => _events;

        public void Event(string name, Dictionary<string, object> parameters = null)
        {
            var recorded = new AnalyticsEvent(name, parameters);
            _events.Add(recorded);
            Debug.Log("[Analytics] " + name + " " + JsonConvert.SerializeObject(recorded.Parameters));
        }
    }
}

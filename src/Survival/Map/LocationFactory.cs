/*
 * Creates locations by resolving ILocation bindings tagged with a uid from the Zenject container,
 * and keeps every created location in a list.
 */
using System.Collections.Generic;
using Zenject;

namespace Survival.Map
{
    public class LocationFactory
    {
        private readonly DiContainer _container;
        private readonly List<ILocation> _locations = new List<ILocation>();

        [Inject]
        public LocationFactory(DiContainer container)
        {
            _container = container;
        }

        public List<ILocation> GetLocations()
        {
            // Returns the live list, so callers see later additions and can also change it.
            return _locations;
        }

        public ILocation Create(string uid)
        {
            var location = _container.ResolveId<ILocation>(uid);
            // Each call appends, even for a uid that was created before.
            _locations.Add(location);
            return location;
        }
    }
}

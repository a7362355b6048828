using System.Collections.Generic;
using System.Linq;
using Construct;
using UnityEngine;

namespace Survival.Signals
{
    /// <summary>
    /// The grid of placed sections: which spot holds what, so building can test a spot before
    /// placing and find the neighbours that support a piece.
    /// </summary>
    public class Building
    {
        private readonly Coordinates _coordinates;
        private readonly List<Section> _sections = new List<Section>();

        public Building(Coordinates coordinates)
        {
            _coordinates = coordinates;
        }

        public void Add(Section section)
        {
            _sections.Add(section);
        }

        public void Remove(Section section)
        {
            _sections.Remove(section);
        }

        public Section[] GetSectionsByAir(Air air)
        {
            return _sections.Where(s => (s.Orientation & air) != 0).ToArray();
        }

        public bool IsEmpty(Vector3 position, Air placement)
        {
            return IsEmpty(new SectionChild(_coordinates.ToGrid(position), placement), out _);
        }

        public bool IsEmpty(SectionChild child, out Section section)
        {
            section = _sections.FirstOrDefault(child.CompareTo);
            return section == null;
        }
    }
}

/*
 * Hands out the inspector-set place transforms of an island prefab: drop places by index with a
 * count, trash places by index, and resource places as a whole array.
 */
using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// The places of an island prefab where drop containers, trash and grass are put.
    /// </summary>
    public class EnvironmentModel : MonoBehaviour
    {
        /// <summary>
        /// Each array starts empty, so a prefab with nothing set gives zero places, not null.
        /// </summary>
        [SerializeField] private Transform[] _dropPlaces = new Transform[0];
        [SerializeField] private Transform[] _trashPlaces = new Transform[0];
        [SerializeField] private Transform[] _resourcePlaces = new Transform[0];

        public int GetMaxDropPlaces()
        {
            return _dropPlaces.Length;
        }

        public Transform GetDropPlace(int index)
        {
            // The index must lie below GetMaxDropPlaces(); any other value throws
            // IndexOutOfRangeException.
            return _dropPlaces[index];
        }

        public Transform GetTrashPlace(int index)
        {
            // The index must lie within the trash places set on the prefab, or the access throws.
            return _trashPlaces[index];
        }

        public Transform[] GetResourcePlaces()
        {
            // The field's own array is returned, so a caller's changes to its elements show up
            // here too.
            return _resourcePlaces;
        }
    }
}

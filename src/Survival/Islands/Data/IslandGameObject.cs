/*
 * Component on an island prefab that exposes two scene anchors, PlayerPoint and ViewPoint, for
 * other code to read.
 */
using UnityEngine;

namespace Survival.Islands.Data {
    public class IslandGameObject : MonoBehaviour {
        public Transform PlayerPoint;
        public Transform ViewPoint;
    }
}

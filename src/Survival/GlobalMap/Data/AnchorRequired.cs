/*
 * Asset holding a list of requirement entries per anchor uid, each requirement naming a uid, a
 * count and two flags. GetRequirements returns the first entry whose Uid matches, or null when
 * none does, and Clear empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(menuName = "Islands/AnchorRequired", fileName = "AnchorRequired")]
    public class AnchorRequired : Models.DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")][SerializeField] private List<AnchorRequiredModel> _anchors;

        public AnchorRequiredModel GetRequirements(int anchor)
        {
            return _anchors.Find(a => a.Uid == anchor);
        }

        public override void Clear()
        {
            _anchors.Clear();
        }
    }

    [System.Serializable] public class AnchorRequiredModel
    {
        [System.Serializable] public class Requirement { public string Uid; public bool IsConstructions, IsCost; public int Count; }
        public int Uid; public List<Requirement> Requirements;
    }
}

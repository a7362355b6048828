using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Signals
{
    /// <summary>
    /// Database of every construction the player can place, looked up by uid.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/Constructions", fileName = "Constructions")]
    public class Constructions : ScriptableObject
    {
        [SerializeField] private List<Construct.Construction> _list = new List<Construct.Construction>();

        /// <summary>
        /// Null for an unknown uid.
        /// </summary>
        public Construct.Construction Find(string uid)
        {
            return _list.FirstOrDefault(c => c.Uid == uid);
        }

        public bool FindSafe(string uid, out Construct.Construction construction)
        {
            construction = Find(uid);
            return construction != null;
        }
    }
}

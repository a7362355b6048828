/*
 * Asset holding the quest templates, which are looked up by uid; Inject fills each reward's Item
 * from the item database by its Thing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Survival.Models;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/QuestsDatabase", fileName = "QuestsDatabase")]
    public class QuestsDatabase : DownloadableScriptableObject
    {
        [SerializeField]
        [FormerlySerializedAs("_quests")]
        private List<Quest> _quests;
        /// <summary>
        /// Returns a copy, so changes to the array leave the list unchanged.
        /// </summary>
        public Quest[] GetAll()
        {
            return _quests.ToArray();
        }

        public override void Clear()
        {
            _quests.Clear();
        }

        /// <summary>
        /// SingleOrDefault returns null for an unknown uid and throws InvalidOperationException
        /// when two templates share one.
        /// </summary>
        public Quest Get(string uid)
        {
            return _quests.SingleOrDefault(f => f.Uid == uid);
        }

        public List<Quest> GetEventQuests()
        {
            return _quests.FindAll(x => !string.IsNullOrEmpty(x.EventStart));
        }

        public void Inject(Things.Models.Items itemDb)
        {
            foreach(var quest in _quests)
            {
                foreach(var reward in quest.Rewards)
                {
                    reward.Item = itemDb.Get(reward.Thing);
                }
            }
        }
    }
}

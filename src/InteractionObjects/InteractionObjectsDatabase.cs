using System.Collections.Generic;
using Survival.Controllers;
using UnityEngine;

namespace InteractionObjects
{
    /// <summary>
    /// The interaction objects of the scene, by uid: what each offers (Items), wants (Have), its
    /// events and the panel its window shows.
    /// </summary>
    public class InteractionObjectsDatabase : ScriptableObject
    {
        public List<InteractionManager.Target> Objects = new List<InteractionManager.Target>();

        public InteractionManager.Target Get(string uid)
        {
            return Objects.Find(o => o.Uid == uid);
        }
    }
}

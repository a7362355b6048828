using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// A data asset whose content can be replaced by downloaded data; Clear empties it first.
    /// </summary>
    public class DownloadableScriptableObject : ScriptableObject
    {
        public virtual void Clear()
        {
        }
    }
}

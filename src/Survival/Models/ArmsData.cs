using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// The sounds of each tool, by tool name.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/ArmsData", fileName = "ArmsData")]
    public class ArmsData : ScriptableObject
    {
        public List<Arm> List = new List<Arm>();

        [System.Serializable]
        public class Arm
        {
            public string Name;
            public ToolsAudio[] Clips;
        }
    }
}

using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// Sounds of a tool for one state (see ToolsAudioState); one is picked at random.
    /// </summary>
    [System.Serializable]
    public class ToolsAudio
    {
        public int AudioState;
        public AudioClip[] Clips;
    }
}

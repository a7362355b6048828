using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// Plays the tool sounds through one audio source.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        [SerializeField] private AudioSource _source;

        public string ClipName => _source.clip == null ? null : _source.clip.name;

        public bool IsPlay => _source.isPlaying;

        public void Play(AudioClip clip)
        {
            _source.clip = clip;
            _source.Play();
        }
    }
}

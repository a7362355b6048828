/*
 * Plays wood-chip particles at a given position and toggles the object tagged BuildFoundation.
 * Show moves this object there, activates both particle objects and plays the first with its
 * children. ShowConstructions affects only the first tagged object found and does nothing when
 * none exists.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Construct.Model
{
    public class WoodChop : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _chops;
        [SerializeField] private ParticleSystem _chops2;
        private bool _play;

        public void Show(Vector3 pos)
        {
            transform.position = pos;
            _chops.gameObject.SetActive(true);
            _chops2.gameObject.SetActive(true);
            _chops.Play(true);
            _play = true;
        }

        public void ShowConstructions(bool show)
        {
            GameObject builds = GameObject.FindGameObjectWithTag("BuildFoundation");

            if (builds != null) builds.SetActive(show);
        }

        private void Update()
        {
        }
    }
}

/*
 * Moves a water object with a linear DOTween to the mirror of a target point, then snaps it back
 * to the origin. Its audio source is paused and resumed by the injected Pause signal; the listener
 * is registered in Start.
 */
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;
using DG.Tweening;

namespace Other
{
    public class WaterMove : MonoBehaviour
    {
        [SerializeField] private GameObject _water;
        [Inject] private Pause _onPause;
        [SerializeField] private AudioSource _waterAudioSource;

        private void Start()
        {
            _onPause.Listen(paused =>
            {
                // If either the audio source or the water object is unassigned, the pause signal
                // is ignored.
                if (_waterAudioSource == null || _water == null)
                {
                    return;
                }
                if (paused)
                {
                    _waterAudioSource.Pause();
                }
                else
                {
                    _waterAudioSource.UnPause();
                }
            });
        }

        public void Move(Vector3 to, float time)
        {
            Debug.Log("move water to " + -to.x + "," + -to.z);
            // X and Z are negated and Y is kept: a target of (3, 1, 4) moves the water to (-3, 1,
            // -4). When the move completes, Stop resets the position.
            _water.transform.DOMove(new Vector3(-to.x, to.y, -to.z), time).SetEase(Ease.Linear)
                .OnComplete(Stop);
        }

        public void Stop()
        {
            // Kills any running tween first, so an unfinished move cannot keep writing the
            // position after the reset.
            _water.transform.DOKill();
            _water.transform.position = Vector3.zero;
        }
    }
}

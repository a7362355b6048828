using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
    /// <summary>
    /// The boat that carries the player from the raft to an island: it swims from one point to
    /// another in the given seconds, can be paused, and puts the player ashore where it stopped.
    /// </summary>
    public class Boat : MonoBehaviour
    {
        [Inject] private MovementController _movement;

        private Vector3 _from;
        private Vector3 _to;
        private float _time;
        private float _passed;
        private bool _swimming;

        public void Swim(Vector3 from, Vector3 to, int time)
        {
            _from = from;
            _to = to;
            _time = time;
            _passed = 0;
            _swimming = true;
            transform.position = from;
        }

        public void Pause()
        {
            _swimming = false;
        }

        public void Resume()
        {
            _swimming = _passed < _time;
        }

        public void Stop()
        {
            _swimming = false;
            transform.position = _to;
        }

        public void SetPlayer()
        {
            _movement.SetPosition(transform.position);
        }

        private void Update()
        {
            if (!_swimming)
            {
                return;
            }

            _passed += Time.deltaTime;
            transform.position = Vector3.Lerp(_from, _to, _time > 0 ? _passed / _time : 1f);
            _swimming = _passed < _time;
        }
    }
}

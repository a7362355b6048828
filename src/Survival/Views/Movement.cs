using System.Collections.Generic;
using UnityEngine;

namespace Survival.Views
{
    /// <summary>
    /// The player's body: moves by a local velocity, stands on the deck over the raft (a square of
    /// _raftSize around the origin) and floats below the water line off it, turns the body for
    /// yaw and the camera for pitch, and climbs while it touches a ladder.
    /// </summary>
    public class Movement : MonoBehaviour
    {
        [SerializeField]
        private Transform _camera;
        [SerializeField]
        private AudioSource _audio;
        [SerializeField]
        private float _groundLevel;
        [SerializeField]
        private float _waterLevel = -1f;
        [SerializeField]
        private float _eyeHeight = 1.6f;
        [SerializeField]
        private float _raftSize = 3f;
        [SerializeField]
        private float _islandDistance = 300f;

        private readonly List<GameObject> _ladders = new List<GameObject>();
        private float _yaw;
        private float _pitch;

        public Vector3 Position => transform.position;

        /// <summary>
        /// The camera sits at the player's eyes: the main camera, that the player looks through.
        /// </summary>
        private void Awake()
        {
            _camera.localPosition = new Vector3(0, _eyeHeight, 0);
            _camera.tag = "MainCamera";
            if (_camera.GetComponent<Camera>() == null)
                _camera.gameObject.AddComponent<Camera>();
        }

        public Vector3 Velocity { get; private set; }

        public bool Grounded { get; private set; }

        public float GroundDistance => transform.position.y - Ground(transform.position);

        public bool UseLadder => _ladders.Count > 0;

        /// <summary>
        /// x is sideways, z is straight ahead (both turned by the body's yaw) and y is up. Landing
        /// on the deck zeroes the fall speed in the caller's velocity.
        /// </summary>
        public void Move(ref Vector3 velocity)
        {
            var rotation = Quaternion.Euler(0, _yaw, 0);
            Velocity = rotation * velocity;
            var position = transform.position + Velocity * Time.deltaTime;
            var ground = Ground(position);
            Grounded = position.y <= ground;
            if (Grounded)
            {
                position.y = ground;
                if (velocity.y < 0)
                    velocity.y = 0;
            }

            transform.position = position;
        }

        /// <summary>
        /// The raft's deck, and an island's ground out where MovementController counts the player on
        /// an island; the water elsewhere.
        /// </summary>
        private float Ground(Vector3 position)
        {
            var onRaft = Mathf.Abs(position.x) <= _raftSize && Mathf.Abs(position.z) <= _raftSize;
            var onIsland = new Vector2(position.x, position.z).magnitude >= _islandDistance;
            return onRaft || onIsland ? _groundLevel : _waterLevel - 0.5f;
        }

        public bool IsSwimming()
        {
            return transform.position.y < _waterLevel && !UseLadder;
        }

        /// <summary>
        /// Turns the body by the given degrees, at most clamp degrees a call.
        /// </summary>
        public void Yaw(float degrees, float clamp)
        {
            _yaw += Mathf.Clamp(degrees, -clamp, clamp);
            transform.rotation = Quaternion.Euler(0, _yaw, 0);
        }

        /// <summary>
        /// Tilts the camera, keeping it within clamp degrees up or down.
        /// </summary>
        public void Pitch(float degrees, float clamp)
        {
            _pitch = Mathf.Clamp(_pitch + degrees, -clamp, clamp);
            _camera.localRotation = Quaternion.Euler(_pitch, 0, 0);
        }

        public void LookAt(Vector3 target)
        {
            var direction = target - _camera.position;
            var flat = new Vector2(direction.x, direction.z).magnitude;
            _yaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            _pitch = -Mathf.Atan2(direction.y, flat) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, _yaw, 0);
            _camera.localRotation = Quaternion.Euler(_pitch, 0, 0);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            Velocity = Vector3.zero;
        }

        public void Play(AudioClip clip)
        {
            _audio.clip = clip;
            _audio.Play();
        }

        public void EnterLadder(GameObject ladder)
        {
            if (!_ladders.Contains(ladder))
                _ladders.Add(ladder);
        }

        public void ExitLadder(GameObject ladder)
        {
            _ladders.Remove(ladder);
        }
    }
}

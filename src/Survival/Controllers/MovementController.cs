/*
 * Drives the first-person character each step: walking, running, swimming, ladder climbing,
 * scripted auto-movement toward a target, footstep sounds and view rotation. The velocity lives in
 * a field across steps, so gravity keeps building it while the character is airborne. Swimming
 * changes are found by polling the view and announced through the belt-bar, swimming,
 * replace-reset and event-message signals, and the distance swum goes to statistics. Screen-state
 * and auto-move signals change the state that Step reads. Initialize must run before IsOnIsland
 * gives a meaningful threshold.
 */
using Acme.Joys;
using Construct.Replace.Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class MovementController : IStepable, IInitializable
    {
        /// <summary>
        /// Tuning values read from a MovementControllerSettings asset. Speeds are passed to the
        /// view's Move, and clamp values are passed to Yaw and Pitch.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public LayerMask Layer;
            
            [Header("Moving")]
            public float AntiBumpFactor = 0.75f;
            public float Walk = 2f;
            public float Swiming = 1f;
            public float Jump = 7f;
            public float Gravity = 20f;
            public float Radius = .5f;
            public float Run = 4f;

            [Header("Footsteps")]
            public float Footstep = 0.6f;
            public float Splash = 0.6f;

            [Header("Looking")]
            public float Yaw = 6f;
            public float Pitch = 3f;
            public float YawClamp = 360;
            public float PitchClamp = 90;

            [SerializeField] private AudioClip[] _water = null;
            [SerializeField] private AudioClip[] _raft = null;

            /// <summary>
            /// Picks a random raft clip. Random.Range with int bounds excludes the maximum, so any
            /// index in the array can come out.
            /// </summary>
            public AudioClip GetGround()
            {
                return _raft[Random.Range(0, _raft.Length)];
            }

            public AudioClip GetSwimming()
            {
                return _water[Random.Range(0, _water.Length)];
            }
        }

        private const float IslandDistance = 300.0f;

        private readonly JoysPlayer _player;
        private readonly Movement _view;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Swimming _onSwimming;
        private readonly Statistics.Signals.StatisticsAdd _statisticsAdd;
        private readonly EventMessage _eventMessage;
        private readonly Settings _settings;
        private readonly PlayerLookAt _playerLookAt;
        private readonly ReplaceSignals _replaceSignals;

        private Vector3 _velocity;
        private float _nextFootstepTime;
        private bool _swimming, _jump;
        private bool _isPause;
        private float _swimDistance;
        private Vector3 _oldPosition;
        /// <summary>
        /// The current screen. Movement input applies only while it is ScreenState.Default.
        /// </summary>
        private ScreenState _opened;

        /// <summary>
        /// Squared island radius set in Initialize: 300 squared is 90000.
        /// </summary>
        private float _sqrIslandDistance;
        private bool _disableMove;

        private Transform _autoTarget;
        private float _minDistanceSqr;
        private float _turningTime;
        private float _startingTime;

        public bool IsPaused { get{ return false;} }

        private System.Action _moveFinish;

        public MovementController(
            Movement view,
            MovementControllerSettings movementControllerSettings,
            JoysPlayerSettings playerSettings,
            HideBeltBar onHideBeltBar,
            Swimming onSwimming,
            ScreenStateChange screenState,
            Statistics.Signals.StatisticsAdd statisticsAdd,
            EventMessage eventMessage,
            PlayerLookAt playerLookAt,
            ReplaceSignals replaceSignals,
            AutoMove autoMove
        )
        {
            _onHideBeltBar = onHideBeltBar;
            _onSwimming = onSwimming;
            _statisticsAdd = statisticsAdd;
            _view = view;
            _settings = movementControllerSettings.Settings;
            _player = playerSettings.Joys;
            _eventMessage = eventMessage;
            _playerLookAt = playerLookAt;
            _replaceSignals = replaceSignals;

            screenState.Listen(OnScreenStateChange);
            autoMove.Listen(OnAutoMove);
        }

        private void OnAutoMove(Transform target, float minDistance, float turningTime, System.Action moveFinish)
        {
            _autoTarget = target;
            // Stored squared so that MoveToTarget can compare against sqrMagnitude without a
            // square root.
            _minDistanceSqr = minDistance * minDistance;
            _turningTime = turningTime;
            _startingTime = Time.time;
            _moveFinish = moveFinish;
        }

        private void OnScreenStateChange(ScreenState state)
        {
            _opened = state;
            if (_opened != ScreenState.Default)
            {
                _velocity = Vector3.zero;
                // Sends one zero-velocity move so the character stops at once. Move then does
                // nothing until the screen goes back to Default.
                _view.Move(ref _velocity);
            }
        }

        public bool IsOnIsland()
        {
            // Returns true at or beyond the threshold radius. Until Initialize has run, it returns
            // false only when the player is at the origin.
            return GetPosition().sqrMagnitude >= _sqrIslandDistance;
        }

        public void Initialize()
        {
            // Squaring once here lets IsOnIsland compare against sqrMagnitude.
            _sqrIslandDistance = Mathf.Pow(IslandDistance, 2);
        }

        public void Step()
        {
            if (_disableMove == false)
            {
                Move();
                Footstep();
                Look();
            }
            else
            {
                // Movement, footsteps and full look are skipped, but swimming detection below
                // still runs.
                LookLimited();
            }


            var state = _view.IsSwimming();

            if (_swimming != state)
            {
                // The replace reset fires only when swimming starts, not when it ends.
                if (_swimming == false)
                    _replaceSignals.ResetReplace.Fire();
                _swimming = state;
                _onHideBeltBar.Fire(state);
                _onSwimming.Fire(state);
                // Resetting the reference point keeps movement from before the change out of the
                // swim distance.
                _oldPosition = _view.transform.position;

                EventMessageType message = _swimming ? EventMessageType.SwimmingOn : EventMessageType.SwimmingOff;
                _eventMessage.Fire("Swimming", message);
            }

            if (_swimming)
            {
                if (_view.transform.position != _oldPosition)
                {
                    _swimDistance += Vector3.Distance(_view.transform.position, _oldPosition);
                    _oldPosition = _view.transform.position;
                }

                // Distance is reported in chunks of at least one unit. For example, moves of 0.4
                // per step report 1.2 on the third step, and the count starts again from zero.
                if (_swimDistance >= 1)
                {
                    _statisticsAdd.Fire("player.swimDistance", _swimDistance);
                    _swimDistance = 0;
                }
            }
        }

        private void Move()
        {
            if (_opened == ScreenState.Default)
            {
                // Swimming speed applies only off a ladder. Beyond 200 units from the origin, a
                // speed equal to Walk becomes Run.
                var speed = _swimming && !_view.UseLadder ? _settings.Swiming : _settings.Walk;
                if (_view.Position.magnitude > 200 && speed == _settings.Walk)
                {
                    speed = _settings.Run;
                }

                if (_view.UseLadder == false)
                {
                    _velocity.x = _player.Sideways.Value * speed;
                    _velocity.z = _player.Straight.Value * speed;

                    if (_view.Grounded)
                    {
                        // A small downward push while grounded keeps the character pressed to the
                        // ground.
                        _velocity.y = -_settings.AntiBumpFactor;

                        if (_swimming && _velocity.sqrMagnitude > 0)
                        {
                            var colliders = Physics.OverlapSphere(_view.Position, _settings.Radius, (int) _settings.Layer);
                            if (colliders != null && colliders.Length > 0)
                            {
                                foreach (var col in colliders)
                                {
                                    var playerPos = new Vector2(_view.Position.x, _view.Position.z);
                                    var colPos = new Vector2(col.transform.position.x, col.transform.position.z);

                                    var toCollider = colPos - playerPos;

                                    var velocity = new Vector2(_velocity.x, _velocity.z);

                                    // A jump, used to climb out of the water, fires when the
                                    // direction to a nearby collider is within 30° of the
                                    // horizontal velocity, within 60–120°, or at 150° or more. For
                                    // example, 10° jumps and 45° does not.
                                    var angle = Vector2.Angle(toCollider, velocity);

                                    if (velocity.sqrMagnitude > 0 &&
                                            (angle <= 30 ||
                                             (angle >= 60 && angle <= 120) ||
                                             angle >= 150)
                                    )
                                    {
                                        _velocity.y = _settings.Jump;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Runs after the input has been read, so any input or yaw turning cancels
                    // auto-movement first.
                    AutoMovement(speed);

                    // Gravity is subtracted every frame, even when grounded, on top of the
                    // anti-bump value.
                    _velocity.y -= _settings.Gravity * Time.deltaTime;
                }
                else
                {
                    // Pulling back near the ground, under 0.4 units, steps off the ladder
                    // horizontally. Otherwise forward and back input climbs up or down.
                    if (_view.UseLadder && _view.GroundDistance < 0.4 && _player.Straight.Value < 0)
                    {
                        _velocity.z = _player.Straight.Value * speed;
                        _velocity.y = 0;
                    }
                    else
                    {
                        _velocity.y = _player.Straight.Value * speed;
                        _velocity.z = 0;
                    }

                    _velocity.x = _player.Sideways.Value * speed;
                }

                _view.Move(ref _velocity);
            }
        }

        private void AutoMovement(float speed)
        {
            if (_velocity.x != 0 || _velocity.z != 0 || _player.Yaw.Value != 0)
            {
                _autoTarget = null;
                return;
            }

            if (_autoTarget == null) return;

            _playerLookAt.Fire(_autoTarget.position, _turningTime);
            // Speed ramps linearly from zero to full over 0.5 s after OnAutoMove. Mathf.Lerp
            // clamps t to 0–1, so at 0.25 s with speed 2 the result is 1.
            MoveToTarget(Mathf.Lerp(0f, speed, (Time.time - _startingTime) / 0.5f));
        }

        private void MoveToTarget(float speed)
        {
            var targetPosition = _autoTarget.position;
            var playerPosition = _view.gameObject.transform.position;
            // Reaching the target invokes the callback once and clears the target, which ends
            // auto-movement.
            if ((targetPosition - playerPosition).sqrMagnitude < _minDistanceSqr)
            {
                _moveFinish?.Invoke();
                _autoTarget = null;
                return;
            }

            _velocity.z = speed;
        }

        private void Footstep()
        {
            // Uses realtimeSinceStartup, so the footstep interval does not depend on
            // Time.timeScale.
            if (_view.Grounded && (Time.realtimeSinceStartup - _nextFootstepTime > 0f))
            {
                if (_view.Velocity.sqrMagnitude > 0f)
                {
                    var clip = _swimming ? _settings.GetSwimming() : _settings.GetGround();

                    // The next step may sound once this time has passed. The interval is Splash
                    // while swimming and Footstep otherwise.
                    _nextFootstepTime = Time.realtimeSinceStartup + (_swimming ? _settings.Splash : _settings.Footstep);
                    _view.Play(clip);
                }
            }
        }

        private void Look()
        {
            _view.Yaw(_player.Yaw.Value * _settings.Yaw * _player.Sensitivity, _settings.YawClamp);
            _view.Pitch(_player.Pitch.Value * _settings.Pitch * _player.Sensitivity, _settings.PitchClamp);
        }

        private void LookLimited()
        {
            // Fixed clamps of 30 and 60 replace the settings' YawClamp and PitchClamp while
            // movement is disabled.
            _view.Yaw(_player.Yaw.Value * _settings.Yaw * _player.Sensitivity, 30);
            _view.Pitch(_player.Pitch.Value * _settings.Pitch * _player.Sensitivity, 60);
        }

        public void StopMoving(bool stop)
        {
            // True leaves only limited looking and the swimming checks running in Step.
            _disableMove = stop;
        }

        public void SetPosition(Vector3 position)
        {
            _view.SetPosition(position);
        }

        public void SetPositionAndLookAt(Vector3 position, Vector3 see, float timeSeeRotate = 0.5f)
        {
            SetPosition(position);
            _playerLookAt.Fire(see, timeSeeRotate);
        }

        public Vector3 GetPosition()
        {
            // Returns the origin when the view is null or destroyed, following Unity's object bool
            // conversion.
            return _view ? _view.Position : Vector3.zero;
        }

        public void LookAt(Vector3 position)
        {
            _view.LookAt(position);
        }
    }
}

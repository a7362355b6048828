/*
 * Throws a hook from the hand along a falling arc, catches what it lands on and hands the caught
 * items back to its caller. PressStart steps an internal state from None to Drop to Pull, and
 * Press turns that state into a force between 0 and 1, which Drop then uses to launch the hook.
 * Update moves the flying hook and raycasts each frame's path. It reports a hit on water or an
 * item through the callbacks set by Listen, gathers nearby pickables while the hook is landed, and
 * draws the hook toward the camera while a pull is held. Take hides the hook, returns the uids of
 * ordinary items and resets the state to None.
 */
using System;
using System.Collections.Generic;
using Adrvertise;
using DG.Tweening;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Drawers
{
    public class HookDrawer : MonoBehaviour
    {
        [Inject] private ArmsDrawer _armsDrawer;
        [Inject] private AddSpecialItem _getSpecial;
        [Inject] private EventMessage _eventMessage;
        [Inject] private MovementController _movement;
        [Inject] private AnalyticsRaft _analyticsRaft;

        [SerializeField] private LineRenderer _line;
        /// <summary>
        /// Scales the launch velocity in Drop. Divided by _hookBackSpeed, it also sets the
        /// pull-back speed.
        /// </summary>
        [SerializeField] private float _speed;
        /// <summary>
        /// Taken off the vertical velocity on every flying frame, in units per second squared.
        /// </summary>
        [SerializeField] private float _gravity;
        /// <summary>
        /// _mask selects what the landed hook gathers, and _maskHit selects what stops it in
        /// flight.
        /// </summary>
        [SerializeField] private LayerMask _mask;
        [SerializeField] private LayerMask _maskHit;
        /// <summary>
        /// Receives the mesh of the item currently held in the arms, copied on the first press of a
        /// throw.
        /// </summary>
        [Header("-----Drop Object Mesh-----")] [SerializeField] private MeshFilter _mesh;
        /// <summary>
        /// Divisor for the pull speed: with _speed 9 and this at 3, the hook returns at 3 units per
        /// second.
        /// </summary>
        [SerializeField] private float _hookBackSpeed = 3;

        private Action<double> _onCollide;
        private Action _onMiss;
        private int _defaultMask;
        private float _pressTime;
        private float _force;
        private float _hookStartPullDist;
        private Vector2 _hookXZ;
        private Vector2 _cameraXZ;
        private readonly List<PickableComponent> _pickable = new List<PickableComponent>();
        private float _actionTime = .1f;
        private Transform _camera;
        private Transform _hand;
        private Vector3 _velocity;
        private Vector3 _position;
        private Vector3 _previous;
        private RaycastHit _hit;
        private bool _flying;
        private HookState _state;
        private bool _pull;
        private Quaternion _finalLook = Quaternion.identity;
        private string _objectName;
        /// <summary>
        /// Appended to the tutorial thatch event name and raised after each such catch, so the
        /// events run .1, .2 and so on.
        /// </summary>
        private int _currentTutorialThatch = 1;

        /// <summary>
        /// Forward part of the launch direction. Start and every hit set it back to 1.
        /// </summary>
        public float DropSpeed { get; set; }

        private void Start()
        {
            DropSpeed = 1f;
            _hand = FindObjectOfType<HandTag>().transform;
            _camera = Camera.main.transform;
            // The hook stays hidden, and Update does not run, until Drop activates it.
            gameObject.SetActive(false);
            _defaultMask = LayerMask.NameToLayer("Default");
        }

        private void Update()
        {
            _line.SetPosition(0, _hand.position);
            _line.SetPosition(1, transform.position);

            if (_flying)
            {
                // The raycast goes from last frame's position to the new one, which catches
                // surfaces the hook would otherwise pass through between frames.
                _position += _velocity * Time.deltaTime;
                var rayDir = _position - _previous;
                var dist = rayDir.magnitude;
                // When dist is zero this divides by zero; the dist > 0 checks below keep that
                // result from reaching the raycast and the rotation.
                rayDir /= dist;
                if (dist > 0 && Physics.Raycast(_previous, rayDir, out _hit, dist, _maskHit))
                {
                    _flying = false;
                    DropSpeed = 1f;
                    _position = _hit.point;
                    transform.position = _hit.point;

                    // Only the water and item tags count as a catch. _finalLook keeps yaw and roll
                    // but zeroes pitch, so the pulled hook levels out.
                    if (_hit.collider.CompareTag("Water") || _hit.collider.CompareTag("Item"))
                    {
                        _finalLook = Quaternion.Euler(0f, transform.eulerAngles.y, transform.eulerAngles.z);
                        // The callbacks are invoked without a null check, so Listen must have run
                        // before the hook can land.
                        _onCollide(HookDistanceAtCamInV2());
                    }
                    else
                    {
                        _onMiss();
                        _eventMessage.Fire("HookNotEnoughDistance", EventMessageType.Timer);
                    }
                }

                _previous = transform.position;
                transform.position = _position;
                _velocity.y -= _gravity * Time.deltaTime;
                if (dist > 0) transform.rotation = Quaternion.LookRotation(rayDir);
            }
            else
            {
                // While the hook is landed, each collider on _mask within a radius of 1 stops
                // floating, is parented to the hook and is tweened to its centre over 0.4 s.
                var items = Physics.OverlapSphere(transform.position, 1, _mask);

                foreach (var item in items)
                {
                    var floating = item.GetComponent<FloatingItemComponent>();
                    // Nothing is gathered while the player is more than 300 units from the world
                    // origin.
                    if (_movement.GetPosition().magnitude > 300)
                    {
                        continue;
                    }

                    if (floating)
                    {
                        floating.IsFloating = false;
                    }

                    // Every collider on _mask is expected to carry a PickableComponent.
                    var pick = item.GetComponent<PickableComponent>();
                    pick.Disable();
                    pick.IsPickable = false;
                    item.transform.SetParent(transform);
                    item.transform.DOLocalMove(Vector3.zero, 0.4f);
                    _pickable.Add(pick);
                }
            }

            if (_pull)
            {
                HookMoveToCam();
            }
        }

        private void HookMoveToCam()
        {
            if (transform.rotation != _finalLook)
            {
                // The lerp factor of 60 × deltaTime reaches 1 at 60 frames per second or slower,
                // and then the turn completes in a single frame.
                transform.rotation = Quaternion.Lerp(transform.rotation, _finalLook, 60.0f * Time.deltaTime);
            }

            // Only X and Z move toward the camera; the hook keeps its own height.
            transform.position = Vector3.MoveTowards(transform.position,
                new Vector3(_camera.position.x, transform.position.y, _camera.position.z),
                _speed / _hookBackSpeed * Time.deltaTime);
        }

        private float HookDistanceAtCamInV2()
        {
            _hookXZ.Set(transform.position.x, transform.position.z);
            _cameraXZ.Set(_camera.position.x, _camera.position.z);
            // Measures horizontal distance only, so the camera's height affects neither the
            // collide value nor the pull ratio.
            return Mathf.Clamp(Vector2.Distance(_hookXZ, _cameraXZ), 0, int.MaxValue);
        }

        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _hand.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;
            // The direction is in the hook's local space, which has just been aligned with the
            // camera. With _speed 10, _force 0.5 and DropSpeed 1, the local velocity is (0, 1.25,
            // 5), and a force of 0 gives no velocity at all.
            var dir = transform.TransformDirection(new Vector3(0f, 0.25f, DropSpeed) * _force);
            _velocity = _speed * dir;
            _flying = true;
        }

        public string[] Take()
        {
            gameObject.SetActive(false);

            // Only the first gathered item decides the tutorial analytics events.
            if (_pickable.Count > 0 && _pickable[0].Uid =="TutorialThatch")
            {
                _analyticsRaft.OnTutorialEvent($"raft.thatch.collect.{_currentTutorialThatch}");
                _currentTutorialThatch++;
            }

            if (_pickable.Count > 0 && _pickable[0].Uid =="TutorialBox")
            {
                _analyticsRaft.OnTutorialEvent("box.done");
            }

            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);

            var uids = new List<string>();
            var special = false;
            // Special items go to _getSpecial instead of into the returned array, and every
            // gathered item is destroyed either way.
            for (var i = 0; i < _pickable.Count; i++)
            {
                if (!_pickable[i].Special)
                {
                    uids.Add(_pickable[i].Uid);
                }
                else
                {
                    _getSpecial.Fire(_pickable[i].Uid);
                    special = true;
                }

                _pickable[i].Destroy();
            }

            _pickable.Clear();
            // Back to None so the next PressStart begins a new throw.
            _state = HookState.None;
            return uids.ToArray();
        }

        public void Listen(Action<double> onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }

        /// <summary>
        /// The first press starts timing a throw and the second records where the pull starts. Any
        /// later press holds the pull on until StopPress.
        /// </summary>
        public void PressStart()
        {
            if (_state == HookState.None)
            {
                SetDropObjectMesh();
                _state = HookState.Drop;
                _pressTime = Time.time;
            }
            else if (_state == HookState.Drop)
            {
                _state = HookState.Pull;
                _hookStartPullDist = HookDistanceAtCamInV2();
            }
            else
            {
                _pull = true;
            }
        }
        private void SetDropObjectMesh()
        {
            var current = _armsDrawer.Current;
            // The mesh is copied only when something is held and its name differs from the last
            // one copied.
            if (current == null || _objectName == current.name)
            {
                return;
            }

            MeshFilter itemMesh = current.GetComponentInChildren<MeshFilter>();
            _mesh.mesh = itemMesh.mesh;
            _objectName = current.name;
        }

        public float Press()
        {
            // Press also sets the _force that Drop reads, so in the Drop state it must be called
            // before Drop.
            _force = 0;

            if (_state == HookState.Drop)
            {
                // Holding for 0.05 s with _actionTime 0.1 gives 0.5, and holding 0.1 s or longer
                // gives 1.
                _force = Mathf.Clamp((Time.time - _pressTime) / _actionTime, 0f, 1f);
            }
            else if (_state == HookState.Pull)
            {
                // Divides the current distance by the starting one. It is 1 when the pull starts
                // and 0.4 once a 10-unit distance has shrunk to 4, and a zero starting distance
                // yields 0.
                _force = _hookStartPullDist == 0 ? 0 : (HookDistanceAtCamInV2() / _hookStartPullDist);
            }

            return _force;
        }

        public void Release()
        {
            return;
        }

        public void StopPress()
        {
            _pull = false;
        }

        /// <summary>
        /// Resets to None and stops any pull, without gathering anything or hiding the hook.
        /// </summary>
        public void HookDefaulState()
        {
            _state = HookState.None;
            StopPress();
        }

        private enum HookState
        {
            None,
            Drop,
            Pull
        }
    }
}

/*
 * Handles a held hammer in two modes. If the item has no building element, it acts as a melee
 * weapon with timed swings and enemy damage. Otherwise it shows a placement preview on a
 * horizontal plane and builds on Release. Crafting can give it a cell through the CraftBuilding
 * signal; that cell overrides the container selection until one building is placed. A successful
 * build runs the build callback, plays a sound, faces the camera toward any new station, records
 * statistics, removes the item if it came from the container and saves the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Controllers;
using Containers.Models;
using Construct.Model;
using DamageSystem;
using Setting.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using UnityEngine;
using Construct.Replace.Signals;
using Setting;
using Acme.Gui;
using Acme.Gui.Controllers;
using Installers;
using Statistics.Signals;
using Acme.Utils;

namespace Survival.Activities
{
    public class Build : AudioActivity, IActivityLerp
    {
        readonly Constructions _constructions;
        readonly BuilderPreviewManager _preview;
        readonly StackContainer _container;
        readonly Arms _arms;
        readonly HorizontalPlane _plane;
        readonly StatisticsAdd _statisticsAdd;
        readonly Transform _transform;
        readonly ResetBuilding _onResetBuilding;
        readonly PlayerManager _playerManager;
        readonly Coordinates _coordinates;
        readonly PlayerLookAt _lookAt;
        readonly LockInput _lockInput;
        readonly Stations _stations;
        readonly ReplaceSignals _replaceSignals;
        readonly WeaponModels _weaponModels;
        readonly GameTimer _gameTimer;
        readonly DamageManager _damageManager;
        

        /// <summary>
        /// Construction looked up for the selected item's building element.
        /// </summary>
        Construct.Construction _construction;
        bool _use;
        /// <summary>
        /// Set both by Check, to mean an enemy is under the crosshair, and by the preview in
        /// IsActual. Its meaning depends on whether the hammer is in weapon mode.
        /// </summary>
        bool _isCheck;
        string _icon = string.Empty;
        Cell _selected;

        /// <summary>
        /// Callbacks from the crafting flow, run when a build is placed or refused. They are no-ops
        /// outside crafting.
        /// </summary>
        System.Action _onBuild = () => { };
        System.Action _onCancel = () => { };
        /// <summary>
        /// True while a crafted cell, rather than the container selection, is the thing being
        /// built.
        /// </summary>
        bool _isCraft = false;
        int _timerId;
        /// <summary>
        /// True when the selected hammer has no building element and is used as a weapon.
        /// </summary>
        bool _asWeapon = false;
        int _layerMask;
        private float _range;
        private float _damageMin;
        private float _damageMax;
        private float _timeForAttack;
        private Collider _enemyCollaider;

        public Build(StackContainer container, Constructions constructions, BuilderPreviewManager preview, Arms arms,
            Swimming onSwimming, HorizontalPlane plane, StatisticsAdd statisticsAdd, PlayerLookAt lookAt, 
            LockInput lockInput, Stations stations, ResetBuilding onResetBuilding, PlayerManager playerManager,
            AudioPlayer audioPlayer, CraftBuilding craftBuilding, ReplaceSignals replaceSignals, ArmsData armsData,
            WeaponModels weaponModels, GameTimer gameTimer, EndGameTimer endGameTimer, DamageManager damageManager) : base(armsData,audioPlayer)
        {
            _container = container;
            _constructions = constructions;
            _preview = preview;
            _arms = arms;
            _plane = plane;
            _statisticsAdd = statisticsAdd;
            _lookAt = lookAt;
            _lockInput = lockInput;
            _stations = stations;
            _onResetBuilding = onResetBuilding;
            _playerManager = playerManager;
            _replaceSignals = replaceSignals;
            _weaponModels = weaponModels;
            _gameTimer = gameTimer;
            _damageManager = damageManager;
            _transform = Camera.main.transform;

            onSwimming.Listen(swimming =>
            {
                // Only entering the water hides the preview; leaving it does nothing here.
                if (swimming)
                    _preview.Hide();
            });

            craftBuilding.Listen(OnCraftBuilding);
            // Check tests only the Enemy layer.
            _layerMask = LayerMask.GetMask("Enemy");
            endGameTimer.Listen(EndAttack);
        }

        /// <summary>
        /// Uses the default weapon icon in weapon mode or before the preview has supplied an icon.
        /// </summary>
        public string Icon => _icon == string.Empty || _asWeapon ? "function_icon_04" : _icon;
        public int Priority => 650;

        private void EndAttack(int id)
        {
            if (id == _timerId)
                _timerId = 0;
        }

        public bool IsActual(ScreenState state)
        {
            if (state != ScreenState.Game)
            {
                _preview.Hide();
                return false;
            }

            // In craft mode the crafted cell stays selected even if the container selection
            // changes.
            if (!_isCraft)
            {
                _selected = _container.Selected();
            }

            var actual = _selected != null && _selected.Thing != null &&
                         (_selected.Thing.Use == Things.Enums.ThingUse.Hammer ||
                          _selected.Thing.Use == Things.Enums.ThingUse.MetalHammer);

            if (actual)
            {
                var model = _weaponModels.Get(_selected.Thing.Uid.Uid);
                // Without a weapon model, the previous stats stay in place.
                if (model != null)
                {
                    _range = model.Range;
                    _damageMin = model.MinDamage;
                    _damageMax = model.MaxDamage;
                    _timeForAttack = model.TimeForAttack;
                }

                _asWeapon = _selected.Thing.OnBuild.Element == string.Empty;

                if (_asWeapon)
                {
                    _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
                    UpdateAudioData(_selected.Thing.Uid.Uid);
                    _preview.Hide();
                    return true;
                }
                else
                {
                    _construction = _constructions.Find(_selected.Thing.OnBuild.Element);

                    Vector3 planeCoord;
                    // The viewer's height is set to the plane hit's height so that the distance is
                    // horizontal. For example, a camera at (0, 1.7, 0) with a hit at (3, 0, 3)
                    // gives about 4.24, which is over 4, so the preview is hidden.
                    var viewerPosition = _transform.position;

                    if (_plane.Cast(_transform.position, _transform.rotation, out planeCoord))
                    {
                        viewerPosition.y = planeCoord.y;

                        var distance = Vector3.Distance(viewerPosition, planeCoord);
                        if (distance > 4)
                        {
                            _preview.Hide();
                            return false;
                        }

                        // The preview supplies the icon and the placement flag that Release later
                        // relies on through Accept.
                        _preview.Show(_transform.position, planeCoord, _construction, out _icon, out _isCheck);
                        _arms.DrawBuild(_selected.Thing.Uid, _selected.Thing.Use);
                        // Build-mode sounds are keyed by the use type name, while weapon mode keys
                        // them by uid.
                        UpdateAudioData(_selected.Thing.Use.ToString());
                        return true;
                    }
                }
            }

            // Reached when nothing buildable is selected or the plane cast fails.
            _preview.Hide();
            return false;
        }

        public void Act()
        {
            Press();
        }

        public bool Check()
        {
            var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0));
            // Unlike the axe, the cast covers only the Enemy layer, so walls or terrain do not
            // block the enemy test.
            if (Physics.Raycast(ray, out var enemyHit, _range, _layerMask))
            {
                _enemyCollaider = enemyHit.collider;
                if (_enemyCollaider != null && _enemyCollaider.CompareTag("Enemy"))
                {
                    _isCheck = true;
                    return _isCheck;
                }
            }
            _isCheck = false;
            return _isCheck;
        }

        public bool IsUse()
        {
            return _use;
        }

        public float Press()
        {
            _use = true;
            // Weapon mode uses the same timer gate as the axe: at most one swing per TimeForAttack
            // until EndAttack clears the id.
            if (_asWeapon)
            {
                if (_timerId == 0)
                {
                    _timerId = _gameTimer.StartWithoutSave(_timeForAttack, true);
                    _arms.UseWeapon(Hit, PlayRandomInAudio);
                }

                return 0;
            }


            // In build mode, Press only plays the use animation, and the arms are disabled when it
            // ends. Placement happens in Release.
            if (_selected != null && _selected.Thing != null)
                _arms.Use(_selected.Thing.Use, () => {_arms.Disable();});
            
            return 0f;
        }

        private void Hit()
        {
            // Uses the Check result taken before the swing. Damage is a float in [min, max],
            // inclusive.
            if (_asWeapon && _isCheck)
            {
                var damage = UnityEngine.Random.Range(_damageMin, _damageMax);
                if (_enemyCollaider)
                {
                    _damageManager.DoDamage(_enemyCollaider.gameObject, damage);
                    PlayRandomAttack();
                }
            }
            
        }

        public void Release()
        {
            _use = false;

            // In weapon mode, releasing the button only ends use.
            if (_asWeapon)
                return;

            // A refused placement cancels everything: selection, building state, arms, the craft
            // cancel callback and replace mode.
            if (!_preview.Accept())
            {
                _container.Deselect();
                _onResetBuilding.Fire();
                _arms.Disable();
                _onCancel();
                ResetActions();
                return;
            }

            _onBuild();
            PlayRandomActionAudio();
            if (_selected == null || _selected.Thing == null)
                return;

            // A thing counts as a station if its uid is "Bonfire" or appears in the stations list.
            var isStation = _selected.Thing.Uid.Uid == "Bonfire" || _stations.List.FindIndex(s => s.Uid == _selected.Thing.Uid.Uid) != -1;

            if (isStation)
            {
                var stationPosition = _preview.View.transform.position;
                var playerPosition = _transform.position;
                // Aims at the station's ground position, 0.1 below eye height, and locks input for
                // the same 0.8 seconds as the turn.
                var pointLookAt = new Vector3(stationPosition.x, playerPosition.y - 0.1f, stationPosition.z);
                var time = 0.8f;

                _lockInput.Fire(time);
                _lookAt.Fire(pointLookAt, time);
            }

            _statisticsAdd.Fire("build.item." + _selected.Thing.Uid.Uid, 1);

            // Crafted buildings are not removed from the container.
            if (!_isCraft && _selected != null)
            {
                _container.Remove(_selected.Thing.Uid);
            }

            ResetActions();
            // A crafted building is placed once; then the hands hold what the player selects.
            if (_isCraft)
            {
                // Passing null clears craft mode: the selection goes, the callbacks become no-ops
                // and _isCraft becomes false.
                OnCraftBuilding(null, () => { }, () => { });
            }

            _playerManager.Save();
            if (isStation)
            {
                _statisticsAdd.Fire("build.station", 1);
            }
        }

        public void NotActual()
        {
            _use = false;
        }

        void OnCraftBuilding(Cell cell, System.Action onBuild, System.Action onCancel)
        {
            _selected = cell;
            _onBuild = onBuild;
            _onCancel = onCancel;
            // The arms receive the craft cell, or null when craft mode ends.
            _arms.SetCraft(cell);
            _isCraft = cell != null;
        }

        void ResetActions()
        {
            _replaceSignals.ResetReplace.Fire();
        }
    }
}

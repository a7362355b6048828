/*
 * Runs the axe as a player activity. When the selected item is an axe, IsActual draws it, loads
 * its sounds and copies its weapon stats. Press starts a game timer and a swing animation, and the
 * timer blocks new swings until EndAttack clears its id. The swing's Hit callback damages the
 * enemy found by the latest Check. If no enemy was found, it counts hits on a player construction,
 * removes the construction on the third consecutive hit and refunds half of the recipe
 * ingredients, rounded up.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Utils;
using Construct.Controllers;
using Construct.Model;
using Containers.Controllers;
using Containers.Models;
using DamageSystem;
using Installers;
using Other;
using Setting.Models;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
        public class Axe : Weapon, IActivityLerp
        {
                /// <summary>
                /// Selection, held cell, weapon stats and the swing timer id are shared state
                /// between IsActual, Check, Press and Hit.
                /// </summary>
                readonly StackContainer _container;
                Cell _selected;
                readonly Arms _arms;
                readonly Builder _building;
                readonly Items _itemsDB;
                readonly WeaponModels _weaponsDB;
                readonly AddItem _addItem;
                readonly DamageManager _damageManager;
                readonly GameSettings _settings;
                readonly GameTimer _gameTimer;
                readonly EndGameTimer _endGameTimer;
                
                /// <summary>
                /// Seconds between swings, taken from the weapon model in IsActual.
                /// </summary>
                float _timeForAttack = 0;
                /// <summary>
                /// Id of the running swing timer; 0 means no swing is in progress.
                /// </summary>
                int _timerId;
                /// <summary>
                /// Uid of the construction being chopped and the number of hits counted on it after
                /// the first. DropCount resets both.
                /// </summary>
                string _buildUid;
                int _hitCount;
                readonly int _layerMask;
                private float _range;
                private float _damageMin;
                private float _damageMax;
                /// <summary>
                /// Collider from the last Check and whether it was tagged "Enemy". Hit reads both
                /// later, when the animation calls back.
                /// </summary>
                private Collider _coll;
                private bool _isCheck;
                private WeaponModel _model;
                private bool _isUse;
                public Axe(StackContainer container, Arms arms, Builder building,
                        Items itemsDB, AudioPlayer audioPlayer, DamageManager damageManager, GameSettings settings, ArmsData armsData,
                        AddItem addItem, GameTimer gameTimer, EndGameTimer endGameTimer) : base(armsData, audioPlayer)
                {
                        _container = container;
                        _arms = arms;
                        _building = building;
                        _itemsDB = itemsDB;
                        _addItem = addItem;
                        _damageManager = damageManager;
                        _settings = settings;
                        _gameTimer = gameTimer;
                        _endGameTimer = endGameTimer;
                        // Registered once for the object's lifetime. Every timer end is delivered,
                        // and EndAttack filters by id.
                        _endGameTimer.Listen(EndAttack);
                        // Layers that Hit searches for constructions when no enemy was found.
                        _layerMask = LayerMask.GetMask("Default","Foundation","Station","Wall","Barricade");
                }

                public string Icon => "function_icon_04";

                public int Priority => 601;

                public bool IsActual(ScreenState state)
                {
                        // Outside the game screen the selection is dropped and the activity is
                        // never actual. The early return only avoids clearing a selection that is
                        // already null.
                        if (state != ScreenState.Game)
                        {
                                if (_selected == null)
                                        return false;

                                _selected = null;
                                return false;
                        }

                        // The selection is re-read on each call, so switching items immediately
                        // changes which weapon stats apply.
                        _selected = _container.Selected();
                        var actual = _selected != null && _selected.Thing != null && _selected.Thing.Use == Things.Enums.ThingUse.Axe;

                        if (actual)
                        {
                                _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
                                UpdateAudioData(_selected.Thing.Uid.Uid);
                                // Range, damage and swing time are read from the weapon model
                                // through the base-class lookup, keyed by the thing's uid.
                                _model = GetWeapon(_selected.Thing.Uid.Uid);
                                _range = _model.Range;
                                _damageMin = _model.MinDamage;
                                _damageMax = _model.MaxDamage;
                                _timeForAttack = _model.TimeForAttack;
                        }

                        return actual;
                }

                public void Act()
                {
                        Press();
                }

                public bool Check()
                {
                        // Casts from the screen centre, which is the crosshair, up to the weapon
                        // range. An enemy counts only if the first collider hit on the Enemy or
                        // Default layers is tagged "Enemy"; a wall in front blocks it.
                        var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0));
                        if (Physics.Raycast(ray, out var enemyHit, _range, LayerMask.GetMask("Enemy", "Default")))
                        {
                                _coll = enemyHit.collider;
                                if (_coll != null && _coll.CompareTag("Enemy"))
                                {
                                        _isCheck = true;
                                        return _isCheck;
                                }
                        }
                        _isCheck = false;
                        return _isCheck;
                }

                /// <summary>
                /// Runs as the animation callback given to UseWeapon in Press, so it uses the Check
                /// result from before the swing landed.
                /// </summary>
                void Hit()
                {
                        if (_isCheck)
                        {
                                // The float overload of Random.Range includes both ends. With min
                                // 10 and max 20, damage is any value from 10 to 20.
                                var damage = UnityEngine.Random.Range(_damageMin, _damageMax);
                                _damageManager.DoDamage(_coll.gameObject, damage);
                                PlayRandomActionAudio();
                                return;
                        }
                        var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0));

                        // Constructions can be hit from twice the weapon range, and trigger
                        // colliders are skipped.
                        if (Physics.Raycast(ray, out var hit, _range*2f, _layerMask, QueryTriggerInteraction.Ignore))
                        {
                                var collider = hit.collider;
                                if (collider != null)
                                {
                                        Debug.Log("Collider name = "+ collider.name);
                                        var parent = GetParentObject(hit.transform);

                                        if (parent == null)
                                                return;

                                        var instance = parent.GetComponent<ConstructionInstance>();
                                        // Only ConstructionInstance objects without a
                                        // UIStationComponent can be chopped, so stations are left
                                        // alone.
                                        if (instance && !instance.GetComponent<UIStationComponent>())
                                        {
                                                // Trace: the first hit on construction A stores A
                                                // with count 0 (the else-if below). The second hit
                                                // raises the count to 1. The third hit raises it to
                                                // 2, which meets the second test, so A is removed on
                                                // that same hit. Hitting a different construction
                                                // restarts the count.
                                                if (_buildUid == instance.Uid && _hitCount < 2)
                                                {
                                                        _hitCount++;
                                                }
                                                if (_buildUid == instance.Uid && _hitCount >= 2)
                                                {
                                                        var recipe = _itemsDB.GetRecipe(instance.Element);
                                                        if (_building.RemoveObject(instance.Uid) && recipe != null)
                                                        {
                                                                // Ingredients with an empty thing uid are skipped.
                                                                // Every other ingredient returns half its amount,
                                                                // rounded up: 5 gives 3, and 1 gives 1.
                                                                var ingredients = recipe.Ingredients.Where(i => !string.IsNullOrEmpty(i.Thing.Uid));
                                                                foreach (var i in ingredients)
                                                                {
                                                                        var count = Mathf.CeilToInt(i.Amount / 2.0f);
                                                                        _addItem.Fire(i.Thing.Uid, count);
                                                                }
                                                        }
                                                        // The count is reset after the third hit even if
                                                        // RemoveObject failed, so the next hit starts again.
                                                        DropCount(string.Empty);
                                                }
                                                else if (_buildUid != instance.Uid)
                                                {
                                                        DropCount(instance.Uid);
                                                }
                                        }
                                }
                        }
                }

                void DropCount(string uid)
                {
                        _buildUid = uid;
                        _hitCount = 0;
                }
                /// <summary>
                /// Walks up from the hit transform. It returns the ancestor whose direct parent is
                /// tagged "BuildFoundation". For collider C under P under foundation F, it returns
                /// P. If the chain reaches a root first, it returns null.
                /// </summary>
                Transform GetParentObject(Transform child)
                {
                        var current = child;
                        if (current == null || current.parent == null)
                                return null;
                        while (!current.parent.CompareTag("BuildFoundation"))
                        {
                                current = current.parent;
                                if (current == null || current.parent == null)
                                        return null;
                        }
                        return current;
                }
                public bool IsUse()
                {
                        return _isUse;
                }

                void EndAttack(int id)
                {
                        // Only the end of this axe's own timer frees it for the next swing.
                        if (id == _timerId)
                                _timerId = 0;
                }

                public float Press()
                {
                        _isUse = true;
                        // While a timer is running, Press only marks the axe as in use. So holding
                        // the button swings at most once per TimeForAttack.
                        if (_timerId == 0)
                        {
                                _timerId = _gameTimer.StartWithoutSave(_timeForAttack, true);
                                _arms.UseWeapon(Hit, PlayRandomInAudio);
                                
                        }

                        // Always returns 0.
                        return 0;
                }

                public void Release()
                {
                        _isUse = false;
                }

                public void NotActual()
                {
                        _isUse = false;
                }
        }
}

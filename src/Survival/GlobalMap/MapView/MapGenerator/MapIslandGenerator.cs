/*
 * Drives the global map view by placing islands, pulsing quest targets, covering undiscovered
 * regions with clouds and wiring click handlers. Island buttons and sprites are both taken from
 * the UIMapButton children of _islandPositions, so one index addresses the same island in each.
 * Anchors, the player marker and its movement are handed to PathOnMap, and clouds to
 * CloudsOnMapView. Quest step signals only record which island, anchor or cloud should pulse; the
 * animators are switched on at the next Show(true) and off on Show(false) or on an island click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quests;
using Quests.Signals;
using Survival.GlobalMap.MapView.Other;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class MapIslandGenerator : MonoBehaviour
    {
        /// <summary>
        /// Vector2.zero marks a bound that is not yet computed, so MaxCoords and MinCoords cache
        /// their result after the first call.
        /// </summary>
        private Vector2 _maxCoords = Vector2.zero;
        private Vector2 _minCoords = Vector2.zero;
        public Transform FirstLocationCameraPostion;

        [SerializeField] private GameObject _islandPositions;
        [SerializeField] private CloudsOnMapView _clouds;
        [SerializeField] private PathOnMap _path;
        [SerializeField] private IslandAnimator[] _islandAnimators;
        [SerializeField] private Animator _animatorOnClouds;
        [SerializeField] private IslandAnimator[] _anchorAnimators;

        [SerializeField] private NoIslandText _noIslandText;
        
        [Inject] private QuestSignals _questSignals;
        [Inject] private QuestsDatabase _quests;
        [Inject] private DefaultNamespace.Survival.StopTraining.StopTrainingManager _stopTraining;

        private readonly int PULSE = Animator.StringToHash("Pulse");

        private SpriteRenderer[]        _sprites;
        private UIMapButton[] _islandButtons;
        private string                  _pulseIsland;
        private IslandAnimator          _islandAnimator;
        private string                  _pulseAnchor;
        private IslandAnimator          _anchorAnimator;
        private bool                    _pulseOnClouds;

        /// <summary>
        /// Show(true) builds the path data and applies any pulse state that is already recorded
        /// before the quest signal subscription starts.
        /// </summary>
        private void Start()
        {
            Show(true);
            _questSignals.QuestStepStart.Listen(SetPulse);
        }

        /// <summary>
        /// Only records targets. If training is stopped, every pulse is cleared. Otherwise the
        /// quest's step entry is read, and its Parameter becomes the island uid or anchor uid to
        /// pulse, depending on its Type.
        /// </summary>
        private void SetPulse(string questName, int step)
        {
            if (_stopTraining.IsStop)
            {
                _pulseAnchor = string.Empty;
                _pulseIsland = string.Empty;
                _pulseOnClouds = false;
                return;
            }

            // The cloud pulse depends only on the quest name, not on the step.
            _pulseOnClouds = questName == "Quest23";
            var quest = _quests.Get(questName);
            // A step at or past the end of QuestTypes clears the target instead of indexing out of
            // range.
            if (step < quest.QuestTypes.Count && quest.QuestTypes[step].Type == Quest.Type.Island)
            {
                _pulseIsland = quest.QuestTypes[step].Parameter;
            }
            else
            {
                _pulseIsland = string.Empty;
            }
            
            if (step < quest.QuestTypes.Count && quest.QuestTypes[step].Type == Quest.Type.Anchor)
            {
                _pulseAnchor = quest.QuestTypes[step].Parameter;
            }
            else
            {
                _pulseAnchor = string.Empty;
            }
        }

        /// <summary>
        /// Island numbers count from 1 while children count from 0, so island 3 resolves to the
        /// fourth child of _islandPositions.
        /// </summary>
        public Vector3 GetIsland(Index island)
        {
            var num = island.GetNumber();
            return _islandPositions.transform.GetChild(num - 1).transform.position;
        }

        public Vector3 GetAnchor(int anchor)
        {
            return _path.GetAnchor(anchor).transform.position;
        }

        public void MoveTo(int place)
        {
            _path.MoveToPlace(place);
        }

        public void InstantMoveToAnchor(int anchor, float shift = 0.0f)
        {
            _path.InstantMoveToAnchor(anchor, shift);
        }

        public Vector3 GetPlayerPosition() => _path.GetPlayerPosition();

        /// <summary>
        /// The button array is fetched once and reused. An index outside it is ignored.
        /// </summary>
        public void ListenIslandButtons(Action<Index> onIslandClick, int index, Index uid, bool active)
        {
            if (_islandButtons == null)
            {
                _islandButtons = _islandPositions.GetComponentsInChildren<UIMapButton>();
            }

            if (index < 0 || index >= _islandButtons.Length)
            {
                return;
            }

            // An active island first stops its pulse and then forwards its uid to the caller.
            if (active)
            {
                _islandButtons[index].Listen(island =>
                {
                    HideIslandAnimator();
                    onIslandClick(island);
                }, uid);
            }
            else
            {
                // An inactive island reports nothing to the caller and only shows the no-island
                // text at the button's position.
                _islandButtons[index].Listen(() =>
                {
                    _noIslandText.Show(_islandButtons[index].transform.position);
                });
            }
            
        }

        /// <summary>
        /// Returns one less than the number of UIMapButton children.
        /// </summary>
        public int GetMaxIslands()
        {
            return _islandPositions.GetComponentsInChildren<UIMapButton>().Length - 1;
        }

        /// <summary>
        /// Deactivating the object does not clear the recorded pulse targets, so the same targets
        /// pulse again the next time the map is shown.
        /// </summary>
        public void Show(bool show)
        {
            gameObject.SetActive(show);
            if (show)
            {
                _path.Initialiaze();
                SetIslandAnimator();
                SetAnchorAnimator();
                _animatorOnClouds.SetBool(PULSE, _pulseOnClouds);
            }
            else
            {
                HideIslandAnimator();
                HideAnchorAnimator();
            }
        }

        /// <summary>
        /// Finds the animator whose Uid equals the recorded island, if any. The found animator is
        /// kept so HideIslandAnimator can switch off that same one.
        /// </summary>
        private void SetIslandAnimator()
        {
            if (string.IsNullOrEmpty(_pulseIsland)) return;
            _islandAnimator = _islandAnimators.FirstOrDefault(x => x.Uid == _pulseIsland);
            if (_islandAnimator == null) return;
            _islandAnimator.Animator.SetBool(PULSE, true);
        }

        private void HideIslandAnimator()
        {
            if (_islandAnimator != null)
            {
                _islandAnimator.Animator.SetBool(PULSE, false);
            }
        }

        private void SetAnchorAnimator()
        {
            if (string.IsNullOrEmpty(_pulseAnchor)) return;
            _anchorAnimator = _anchorAnimators.FirstOrDefault(x => x.Uid == _pulseAnchor);
            if (_anchorAnimator == null) return;
            _anchorAnimator.Animator.SetBool(PULSE, true);
        }

        private void HideAnchorAnimator()
        {
            if (_anchorAnimator != null)
            {
                _anchorAnimator.Animator.SetBool(PULSE, false);
            }
        }

        /// <summary>
        /// Sprite renderers are collected lazily from the same children as the island buttons.
        /// MaxCoords and MinCoords read this array, so this method must run before them.
        /// </summary>
        public void SetIslandSprite(int index, Sprite sprite)
        {
            if (_sprites == null)
            {
                _sprites = _islandPositions.GetComponentsInChildren<UIMapButton>().Select(x => x.GetComponent<SpriteRenderer>()).ToArray();
            }
            if (index < 0 || index >= _sprites.Length)
            {
                return;
            }
            _sprites[index].sprite = sprite;
        }

        /// <summary>
        /// Region ids are treated as 1..GetMaxRegions. For example, with 3 clouds and
        /// visibleRegions [2], only region 2's cloud is hidden.
        /// </summary>
        public void SetVisibleRegions(List<int> visibleRegions)
        {
            for (var i = 1; i <= _clouds.GetMaxRegions(); i++)
            {
                _clouds.SetVisible(i, visibleRegions.IndexOf(i) != -1);
            }
        }
        
        public void SetVisibleAnchors(List<int> visibleAnchors)
        {
            _path.SetVisiblePoints(visibleAnchors);
        }
        
        /// <summary>
        /// Builds the upper corner of the island sprites' bounding box, taking x and y
        /// independently. The result can therefore come from two different islands.
        /// </summary>
        public Vector2 MaxCoords()
        {
            if (_maxCoords != Vector2.zero)
            {
                return _maxCoords;
            }
            _maxCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);
            for (var i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i].transform.position.x > _maxCoords.x)
                {
                    _maxCoords = new Vector2( _sprites[i].transform.position.x, _maxCoords.y);
                }
                if (_sprites[i].transform.position.y > _maxCoords.y)
                {
                    _maxCoords = new Vector2( _maxCoords.x,_sprites[i].transform.position.y);
                }
            }
            return _maxCoords;
        }

        /// <summary>
        /// Mirrors MaxCoords to give the lower corner of the same bounding box.
        /// </summary>
        public Vector2 MinCoords()
        {
            if (_minCoords != Vector2.zero)
            {
                return _minCoords;
            }
            _minCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);
            for (var i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i].transform.position.x < _minCoords.x)
                {
                    _minCoords = new Vector2( _sprites[i].transform.position.x, _minCoords.y);
                }
                if (_sprites[i].transform.position.y < _minCoords.y)
                {
                    _minCoords = new Vector2( _minCoords.x,_sprites[i].transform.position.y);
                }
            }
            return _minCoords;
        }

        public void ListenAnchorButtons(Action<int> onAnchorClick, List<int> openForSwim)
        {
            _path.Listen( onAnchorClick, openForSwim);
        }

        /// <summary>
        /// Island button clearing is skipped when ListenIslandButtons has never run, since the
        /// array is still null then.
        /// </summary>
        public void Unlisten()
        {
            _path.Unlisten();
            if (_islandButtons == null)
            {
                return;
            }
            for (var i = 0; i < _islandButtons.Length; i++)
            {
                _islandButtons[i].Unlisten();
            }
        }

        public void ListenCloudButtons(Action<int> onClick, List<int> discover)
        {
            _clouds.Listen(onClick, discover);
        }

        /// <summary>
        /// Pairs a quest target uid with the Animator whose Pulse bool highlights it, set in the
        /// inspector.
        /// </summary>
        [Serializable]
        private class IslandAnimator
        {
            public string   Uid;
            public Animator Animator;
        }
    }
}

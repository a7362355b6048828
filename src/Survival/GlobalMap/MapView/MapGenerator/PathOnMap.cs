/*
 * Holds the travel paths on the map, one per place in _placesOnPath, each an ordered list of
 * PathMarker transforms. The last marker of each place is its anchor view, which identifies the
 * place by Anchor id and shows an open or closed sprite. Initialiaze builds _points and then
 * _endPoints from it; FindPlace, SetVisiblePoints and InstantMoveToPlace trigger that setup
 * themselves when it is missing. Movement either snaps the player to a marker or tweens it marker
 * by marker with DOTween.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.GlobalMap.MapView.Other;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class PathOnMap : MonoBehaviour
    {
        [SerializeField] private GameObject _player;
        [SerializeField] private Sprite _openRegion;
        [SerializeField] private Sprite _closeRegion;

        /// <summary>
        /// Each entry is one place, and its PathMarker children form the path in hierarchy order.
        /// </summary>
        [SerializeField] private GameObject[] _placesOnPath;
        private List<Vector3> _movePoints;
        private List<PathPoints> _points;
        private List<AnchorViewUid> _endPoints;
        private int _currentPlace;
        private int _currentPoint;

        /// <summary>
        /// The anchor object is taken as the last child of the place.
        /// </summary>
        public GameObject GetAnchor(int anchor)
        {
            var place = _placesOnPath[FindPlace(anchor)].transform;
            return place.GetChild(place.childCount - 1).gameObject;
        }
        public void Listen(Action<int> clickOnRegionPlace, List<int> anchorForDiscover)
        {
            for (var i = 0; i < anchorForDiscover.Count; i++)
            {
                var place = FindPlace(anchorForDiscover[i]);
                var button = _placesOnPath[place].GetComponentInChildren<UIMapButton>();
                if (button != null)
                {
                    button.Listen(clickOnRegionPlace, anchorForDiscover[i]);
                }
            }
        }

        public void Unlisten()
        {
            for (var i = 0; i < _placesOnPath.Length; i ++)
            {
                var button = _placesOnPath[i].GetComponentInChildren<UIMapButton>();
                if (button != null)
                {
                    button.Unlisten();
                }
            }
        }

        /// <summary>
        /// Both lists are built once; repeated calls keep the existing data. _endPoints is derived
        /// from _points, so _points must be built first.
        /// </summary>
        public void Initialiaze()
        {
            if (_points == null)
            {
                _points = new List<PathPoints>();
                for (var i = 0; i < _placesOnPath.Length; i++)
                {
                    var markers = _placesOnPath[i].GetComponentsInChildren<PathMarker>();
                    _points.Add(new PathPoints(markers));
                }
            }
            if (_endPoints == null)
            {
                GetAllAnchorView();
            }
        }

        /// <summary>
        /// Every end marker is reactivated first, then each is given the open or closed sprite.
        /// </summary>
        public void SetVisiblePoints(List<int> visibleAnchors)
        {
            if (_points == null)
            {
                Initialiaze();
            }
            if (_endPoints == null)
            {
                GetAllAnchorView();
            }
            for (var i = 0; i < _endPoints.Count; i++)
            {
                _endPoints[i].gameObject.SetActive(true);
            }
            var openPlaces = new List<int>();
            // An unknown anchor resolves to place 0, which then shows as open.
            foreach (var anchor in visibleAnchors)
            {
                openPlaces.Add(FindPlace(anchor));
            }
            for (var i = 0; i < _points.Count; i++)
            {
                var spriter = _endPoints[i].GetComponent<SpriteRenderer>();
                spriter.sprite = openPlaces.IndexOf(i) == -1 ? _closeRegion : _openRegion;
            }
        }

        public void InstantMoveToAnchor(int anchor, float shift = 0.0f)
        {
            InstantMoveToPlace(FindPlace(anchor), shift);
        }
        
        public void MoveToAnchor(int anchor)
        {
            MoveToPlace(FindPlace(anchor));
        }

        /// <summary>
        /// Takes the AnchorViewUid on the last marker of each place, so _endPoints has one entry
        /// per place, in the same order as _points. An entry is null if that marker lacks the
        /// component.
        /// </summary>
        private void GetAllAnchorView()
        {
            _endPoints = new List<AnchorViewUid>();
            for (var i = 0; i < _points.Count; i++)
            {
                var point = _points[i].Points[_points[i].Points.Length - 1].GetComponent<AnchorViewUid>();
                _endPoints.Add(point);
            }
        }

        /// <summary>
        /// Searches by Anchor id and skips null end points. If nothing matches, it logs an error
        /// and falls back to place 0 rather than throwing.
        /// </summary>
        private int FindPlace(int anchor)
        {
            if (_endPoints == null)
            {
                Initialiaze();
            }

            for (var i = 0; i < _points.Count; i++)
            {
                var endPoint = _endPoints[i];
                if (endPoint != null && endPoint.Anchor == anchor)
                {
                    return i;
                }
            }
            Debug.LogError("Не найден путь для якоря " + anchor);
            return 0;
        }

        /// <summary>
        /// Snaps the player without animating. A shift of 0 puts the player on the last marker and
        /// hides that marker. Otherwise the target is the rounded fraction of the marker count;
        /// with 4 markers and shift 0.5, the player lands on marker 2.
        /// </summary>
        public void InstantMoveToPlace(int place, float shift = 0.0f)
        {
            if (_endPoints == null)
            {
                GetAllAnchorView();
            }
            var targetPoint = shift == 0.0f ? _points[place].Points.Length - 1 : Mathf.RoundToInt(_points[place].Points.Length * shift);
            for (var i = 0; i < _points.Count; i++)
            {
                // The end marker of every other place is shown, and the target place's marker is
                // shown too unless shift is 0.
                _points[i].Points[_points[i].Points.Length - 1].gameObject.SetActive(!(i == place && shift == 0.0f));
            }
            // A shift large enough to point past the last marker leaves the player where it is.
            if (targetPoint > _points[place].Points.Length - 1)
            {
                return;
            }
            // Marker 0 is never used as a destination, matching Move, which also starts from
            // marker 1.
            if (targetPoint == 0)
            {
                targetPoint = 1;
            }
            _player.transform.position = _points[place].Points[targetPoint].position;
        }

        public Vector3 GetPlayerPosition() => _player.transform.position;


        public void MoveToPlace(int place)
        {
            Move(place, 1);
        }

        /// <summary>
        /// Copies the place's marker positions and tweens through them from fromPoint onward.
        /// Starting at 1 with 4 markers, the player visits markers 1, 2 and 3, taking 0.5 s each.
        /// </summary>
        private void Move(int place, int fromPoint)
        {
            _currentPlace = place;
            _movePoints = new List<Vector3>();
            foreach (var point in _points[place].Points)
            {
                _movePoints.Add(point.position);
            }
            
            _currentPoint = fromPoint;
            // A move still running is stopped, so its completion cannot advance the new path.
            _player.transform.DOKill();
            MoveToPoint();
        }
        
        /// <summary>
        /// Each step is a linear 0.5 s tween, and its completion schedules the next step.
        /// </summary>
        private void MoveToPoint()
        {
            _player.transform.DOMove(_movePoints[_currentPoint], 0.5f).SetEase(Ease.Linear).OnComplete(EndMovePoint);
        }

        /// <summary>
        /// The chain ends once the index passes the last marker position.
        /// </summary>
        private void EndMovePoint()
        {
            _currentPoint++;
            Debug.Log("current="+_currentPoint);
            if (_currentPoint < _movePoints.Count)
            {
                MoveToPoint();
            }
        }

        /// <summary>
        /// Reopens the end marker of the place before the current one, giving it the open sprite;
        /// place 0 has no predecessor.
        /// </summary>
        private void EnablePreviousRegionMarker()
        {
            if (_currentPlace < 1)
            {
                return;
            }
            _points[_currentPlace - 1].Points[_points[_currentPlace - 1].Points.Length - 1].gameObject.SetActive(true);
            _points[_currentPlace - 1].Points[_points[_currentPlace - 1].Points.Length - 1].gameObject.GetComponent<SpriteRenderer>().sprite = _openRegion;
        }

        /// <summary>
        /// Hides the end marker of the current place.
        /// </summary>
        private void DisableRegionMarker()
        {
            _points[_currentPlace].Points[_points[_currentPlace].Points.Length - 1].gameObject.SetActive(false);
        }

        /// <summary>
        /// Wraps the ordered marker transforms of one place.
        /// </summary>
        private class PathPoints
        {
            public Transform[] Points;

            public PathPoints(Transform[] points)
            {
                Points = points;
            }

            public PathPoints(PathMarker[] markers)
            {
                Points = new Transform[markers.Length];
                for (var i = 0; i < markers.Length; i++)
                {
                    Points[i] = markers[i].transform;
                }
            }
        }
    }
}

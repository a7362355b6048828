/*
 * Runs one island in the world. It spawns the island prefab and its map marker, turns marker
 * clicks into the swim window, and plays the boat trip that lands the player. CreateIsland must
 * run after injection and before anything else, because the other methods read the model, the
 * instance and the marker it stores. A trip runs MovingToIsland, then MoveToIsland after shading,
 * then EndMove from the swim window, then EndMoveToIsland after shading, then StartScene. The game
 * stays paused for the whole trip. StartScene spawns the island content, shows the boat with a
 * return marker and calls the save delegate.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Utils;
using Construct.Replace.Signals;
using Containers.Models;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using DG.Tweening;
using Markers;
using Markers.Models;
using Markers.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using Quests.Signals;
using Setting.Models;
using Statistics.Signals;
using Survival;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Drawers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Helpers;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.View;
using Survival.Islands.View.Windows.Managers;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using Survival.Widgets;
using Survival.Windows;
using UI.Hud;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Profiling;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Survival.Islands
{
    public class IslandManager
    {
        private Marker _marker;
        private OpenSignal<SwimToIslandWindowManager> _swimIsland;
        private IslandModel _model;
        private GameObject _island;

        /// <summary>
        /// Boat child of the island prefab. It stays hidden from creation until StartScene shows it
        /// along with its return marker.
        /// </summary>
        private BoatView _boatView;
        private IslandGameObject _islandGameObject;
        /// <summary>
        /// Callback from the creator, run at the end of every StartScene.
        /// </summary>
        private Action _save;

        [Inject]
        private DiContainer _di;

        [Inject]
        private ListenMarker _listenMarker;

        [Inject]
        private UnlistenMarker _unlistenMarker;

        [Inject]
        private IslandPrefabs _islandPrefabs;

        [Inject]
        private MovementController _movement;

        [Inject]
        private Boat _boat;

        [Inject]
        private IslandCheckConditions _checkConditions;

        [Inject]
        private Shading _shading;

        [Inject]
        private WindowsController _windows;

        [Inject]
        private SwimToIslandWindowManager _swimToIslandWindow;

        [Inject]
        private SwimIslandWindow _swimWindow;

        [Inject]
        private AnalyticsManager _analytics;

        [Inject]
        private Adrvertise.AnalyticsRaft _analyticsRaft;

        [Inject]
        private Pause _pause;

        [Inject]
        private ScreenStateChange _screenState;

        [Inject]
        private ObserverManager _observerManager;

        [Inject]
        private GameSettings _gameSettings;

        [Inject]
        private AdvertiseShow _advertise;

        [Inject]
        private CraftBuilding _craftBuilding;

        [Inject]
        private HudMarkerManager _hudMarkerManager;

        [Inject]
        private TutorialQuestStart _questStart;

        [Inject]
        private TutorialManager _tutorialManager;

        [Inject]
        private StatisticsInc _statisticsInc;

        [Inject]
        private SpawingObjectsManagerForIsland _spawing;

        [Inject]
        private EventMessage _eventMessage;

        [Inject]
        private GameTimer _gameTimer;

        [Inject]
        private PlayerOnIsland _playerOnIsland;

        [Inject]
        private JourneyManager _journeyManager;

        [Inject]
        private QuestManager _questManager;

        [Inject]
        private ArmsDrawer _armsDrawer;

        [Inject]
        private ReplaceSignals _replaceSignals;

        [Inject]
        private Navigator _navigator;

        private float _isStart;
        /// <summary>
        /// Looked up by the name "UseActivity" in CreateIsland, so _isUseActivity and OnIslandClick
        /// need CreateIsland to have run first.
        /// </summary>
        private Observer.Interfaces.IObserver<bool> _observableIsUseActivity;

        private bool _isUseActivity
        {
            get { return _observableIsUseActivity.Value; }
        }

        /// <summary>
        /// Only the callback is set here; the injected fields are filled afterwards by the
        /// container's Inject call made by the creator.
        /// </summary>
        public IslandManager(Action save)
        {
            _save = save;
        }

        /// <summary>
        /// Spawns the island under parent at model.Position, hides its boat, assigns model.id,
        /// spawns trash, then registers a marker. A tutorial index gets the fixed-uid tutorial
        /// marker; any other index gets the availability-driven marker.
        /// </summary>
        public void CreateIsland(IslandModel model, Transform parent)
        {
            _observableIsUseActivity = _observerManager.GetObserver<bool>("UseActivity");
            _isStart = 0;
            _model = model;

            _islandGameObject = _islandPrefabs.GetPrefab(model.IslandType);


            _island = _di.InstantiatePrefab(_islandGameObject, parent);
            _island.gameObject.SetActive(true);
            _boatView = _island.GetComponentInChildren<BoatView>();
            if (_boatView != null)
            {
                _boatView.gameObject.SetActive(false);
            }


            _island.transform.position = model.Position;

         

            // The id is rebuilt from the instance ID on every call, even when the model already
            // carries one. For example, instance 4210 gives "Island4210". Trash and resources are
            // keyed by this id.
            _model.id = "Island" + _island.GetInstanceID();

            var emodel = _island.GetComponentInChildren<EnvironmentModel>();

            _spawing.CreateTrash(_model, emodel);

            if (model.Index.IsTutorial())
                CreateTutorialMarker();
            else
                CreateMarker();
        }
        /// <summary>
        /// Without a marker this does nothing. Otherwise the marker stays visible only when the
        /// journey manager lists this island and reports it open. An unlisted island is hidden.
        /// </summary>
        public void SetMarker()
        {
            if(_marker== null) return;
 
            _marker.NewRomb = "island_marker";
            var availableIsland= _journeyManager.GetAvailableIsland(_model.Index);
            if (availableIsland==null || !availableIsland.Open)
                _marker.Hide = true;
            else
                _marker.Hide = false;
        }

        /// <summary>
        /// Markers are unregistered first, then trash and resources keyed by model.id are removed,
        /// then the instance is destroyed.
        /// </summary>
        public void DestroyIsland()
        {

            DestroyMarkers();

            _spawing.DestroyTrash(_model.id);
            _spawing.DestroyResourcesOnIsland(_model.id);
            Object.Destroy(_island);
        }

        /// <summary>
        /// Uses the fixed uid "Tutorialisland" instead of model.id and adds an arrow. SetMarker is
        /// not called, so availability never hides this marker. It sits 33 units above the island.
        /// </summary>
        public void CreateTutorialMarker()
        {
            Debug.Log("[IslandManager] Create tutorial marker");
            _marker = new Marker(
                "Tutorialisland",
                null,
                _island.transform.position + Vector3.up * 33f,
                Color.white,
                Color.white,
                OnIslandClick, 0.5f);
            _marker.SupportUid = "Tutorialisland";
            _marker.NewRomb = "island_marker";
            _marker.WithArrow = true;
            _marker.ArrowSize = 25f;
            _listenMarker.Fire(_marker);
        }

        private void CreateMarker()
        {
            _marker = new Marker(
                _model.id,
                null,
                _island.transform.position + Vector3.up * 33f,
                Color.white,
                Color.white,
                OnIslandClick, 0.5f);
            // Hide is set before Fire, so listeners get the marker already in its correct
            // visibility.
            SetMarker();
            _listenMarker.Fire(_marker);
        }

        /// <summary>
        /// Replace mode is always reset first. The click is then ignored, without a message, in
        /// four cases: an activity is in use, the player is more than 350 units from the world
        /// origin, the requirements fail, or the island is not open. For example, a position of
        /// (300,0,200) has magnitude of about 360.6, so the click is ignored. Otherwise the swim
        /// window is given this manager, the cost and the description, and is then opened.
        /// </summary>
        public void OnIslandClick()
        {
            _replaceSignals.ResetReplace.Fire();
            if (_isUseActivity)
                return;

            if (_movement.GetPosition().magnitude > 350)
                return;

            if (!_checkConditions.CheckRequirements(_model))
                return;

            //пытаюсь найти этот остров на карте, есть ли он там, и не закрыт ли он
            var availableIsland= _journeyManager.GetAvailableIsland(_model.Index);
            if (availableIsland==null || !availableIsland.Open)
                return;
            _swimToIslandWindow.SetIslandManager(this);
            _swimToIslandWindow.SetParameters(_checkConditions.GetCost(_model.Index));
            _swimToIslandWindow.SetDescription(_model.GetDescription());
            _swimIsland = _windows.Window<SwimToIslandWindowManager>();
            _swimIsland.Fire();
            Debug.Log("Island index = "+_model.Index.GetUid() + "\n");
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first null dependency, so only that one is logged.
        /// </summary>
        public bool IsNorm()
        {
            return
                CheckObject(_journeyManager,nameof(_journeyManager)) &&
                CheckObject(_playerOnIsland,nameof(_playerOnIsland)) &&
                CheckObject(_gameTimer,nameof(_gameTimer)) &&
                CheckObject(_tutorialManager,nameof(_tutorialManager)) &&
                CheckObject(_spawing,nameof(_spawing)) &&
                CheckObject(_analytics,nameof(_analytics)) &&
                CheckObject(_eventMessage,nameof(_eventMessage)) &&
                CheckObject(_craftBuilding,nameof(_craftBuilding)) &&
                CheckObject(_swimWindow, nameof(_swimWindow));
        }

        private bool CheckObject(object obj, string name)
        {
            if (obj != null)
            {
                return true;
            }

            Debug.LogErrorFormat("[{0}] {1} == null", GetType(), name);
            return false;
        }

        /// <summary>
        /// Aborts if any checked dependency is missing. Before any shading, it enables interaction
        /// objects, records the move and the player-on-island state, hides the boat, logs
        /// analytics, and finishes the tutorial step when the current tutorial is "Quest8". It then
        /// spawns animals at the island and starts the trip once shading completes. A time of 0
        /// leaves the swim timer at its default.
        /// </summary>
        public void MovingToIsland(int time = 0)
        {
            if (!IsNorm())
                return;
            _questManager.InteractionObjectsEnable();
            _journeyManager.MoveToIsland(_model.Index);
            _playerOnIsland.Fire(true,_model.Index);
            // The boat view is fetched again in case CreateIsland found none at that point.
            if (_boatView == null && _island!= null)
            {
                _boatView = _island.GetComponentInChildren<BoatView>();
            }
            if (_boatView != null)
            {
                _boatView.gameObject.SetActive(false);
            }
            D.Plain("[Raft.IslandManager.StartMovingtToIsland] start move!").Red.Log();
            
            _analytics.Event("travel.click", new Dictionary<string, object>()
            {
                {"location", _model.GetDescription()}
            });

            if (_tutorialManager.CurrentTutorialName() == "Quest8")
                _eventMessage.Fire("Tutorial35_NewIsland", EventMessageType.Finish);

            _craftBuilding.Fire(null, () => { }, () => { });

            _spawing.CreateAnimals(_island.transform.position);
            _shading.ShowShading(()=>
            {
                MoveToIsland(time);    
            }, true);            
        }

        /// <summary>
        /// The boat starts 85 units back along -x and -z from the island and is dropped to y=0. It
        /// swims from 75 units back to the island center at sea level. For example, an island at
        /// (400,0,0) puts the boat at (315,0,-85), and the swim runs from (325,0,-75) to (400,0,0).
        /// </summary>
        private void MoveToIsland(int time)
        {
            var src = new Vector3(_model.Position.x, 0, _model.Position.z) - new Vector3(75, 0, 75);

            _movement.SetPosition(_boat.transform.position);
            _movement.StopMoving(true);

            _boat.gameObject.SetActive(true);
            _armsDrawer.ShowBoatArms(true);
            _boat.transform.position = _model.Position - new Vector3(85, 0, 85);
            // Movement is given the boat position before y is zeroed, so it keeps the model's
            // height.
            _movement.SetPosition(_boat.transform.position);
            _boat.transform.position = new Vector3(_boat.transform.position.x, 0, _boat.transform.position.z);
            _boat.Swim(src, new Vector3(_model.Position.x, 0, _model.Position.z),time);
            // The pause is forced on, and OnPause keeps it on until EndMoveToIsland removes that
            // listener.
            _pause.Fire(true);

            
            _pause.Listen(OnPause);
            _screenState.Listen(OnScreenStateChange);

            // The default of 7 applies only to the swim window timer; Swim has already received
            // the original value.
            if (time == 0)
                time = 7;

            _swimWindow.gameObject.SetActive(true);
            _swimWindow.SetTimer(time);
            _swimWindow.Listen(EndMove);
        }

        private void OnShowInterstial()
        {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.first");
        }

        /// <summary>
        /// Screen-state handling stops here, and the arrival statistic
        /// "&lt;index&gt;.island.arrived" is counted. OnPause stays registered, so the game remains
        /// paused during the closing shading.
        /// </summary>
        private void EndMove()
        {
            Debug.Log("EndMove");
            _screenState.Unlisten(OnScreenStateChange);
            _swimWindow.gameObject.SetActive(false);
            _statisticsInc.Fire(_model.Index + ".island.arrived");
            _shading.ShowShading(EndMoveToIsland, false);
        }

        private void EndMoveToIsland()
        {
            Debug.Log("EndMove2");
            _boat.Stop();
            _armsDrawer.ShowBoatArms(false);
            _journeyManager.VisitIsland(_model.Index);
            _boat.SetPlayer();
            // OnPause is removed before unpausing; otherwise the Fire(false) below would
            // immediately re-pause the game.
            _pause.Unlisten(OnPause);
            _pause.Fire(false);
            _movement.StopMoving(false);
            _boat.gameObject.SetActive(false);
            StartScene();
        }

        /// <summary>
        /// Ensures the prefab reference exists, places the player, spawns the island environment
        /// and resources, and clears InMoving. When a boat view exists, it shows the boat,
        /// registers its return marker and waits for the player to leave. It then saves. At least
        /// one ExitFromScene must exist in the scene.
        /// </summary>
        public void StartScene()
        {
            if (_islandGameObject == null)
            {
                _islandGameObject = _islandPrefabs.GetPrefab(_model.IslandType);
            }
            SetPlayerPosition();

            var emodel = _island.GetComponentInChildren<EnvironmentModel>();
            _spawing.Create(emodel, _model);

            _swimWindow.gameObject.SetActive(false);

            Object.FindObjectOfType<ExitFromScene>().enabled = true;

            _spawing.CreateResources(_model, emodel);
            _model.InMoving = false;

            // The landed island's boat shows, with its HUD marker, taken away on the way back to the
            // raft (the island's own marker stays, so it can be sailed to again).
            if (_boatView != null)
            {
                _boatView.gameObject.SetActive(true);
                CreateBoatMarker();
                _playerOnIsland.Listen(OnPlayerOnIsland);
            }

            // Saving follows the spawns and the InMoving reset, so the saved state is the landed
            // island.
            _save();
            _analyticsRaft.OnIslandStart();
            _navigator.ShowNearInteractionObject();
        }

        /// <summary>
        /// Events where the player is on an island are ignored. The first event reporting departure
        /// unregisters this handler and the boat marker, so each landing handles exactly one
        /// departure.
        /// </summary>
        private void OnPlayerOnIsland(bool onIsland, Data.Index island)
        {
            if (onIsland) return;
            _playerOnIsland.Unlisten(OnPlayerOnIsland);
            _unlistenMarker.Fire(_boatMarker);
        }

        /// <summary>
        /// PlayerPoint and ViewPoint come from the prefab and are offset by the island position, so
        /// they act as local offsets. For example, PlayerPoint (0,5,10) on an island at (400,0,0)
        /// gives (400,5,10). Without a ViewPoint, the player looks at the island center at y=0.
        /// </summary>
        private void SetPlayerPosition()
        {
            var src = _islandGameObject.PlayerPoint.position + _island.transform.position;
            
            var viewTransform = _islandGameObject.ViewPoint;
            var dst = viewTransform == null
                ? new Vector3(_island.transform.position.x, 0, _island.transform.position.z)
                : viewTransform.position + _island.transform.position;

            _movement.SetPositionAndLookAt(src, dst, 0.5f);
        }

        /// <summary>
        /// The window's active flag shows whether the trip is suspended. Pause while it is shown
        /// pauses the window and boat and hides the window. Game while it is hidden reverses all
        /// three. This handler is only registered between MoveToIsland and EndMove.
        /// </summary>
        private void OnScreenStateChange(ScreenState state)
        {
            if (_swimWindow.gameObject.activeSelf && state == ScreenState.Pause)
            {
                _swimWindow.Pause();
                _boat.Pause();
                _swimWindow.gameObject.SetActive(false);
            }

            if (!_swimWindow.gameObject.activeSelf && state == ScreenState.Game)
            {
                _swimWindow.gameObject.SetActive(true);
                _boat.Resume();
                _swimWindow.Resume();
            }
        }

        /// <summary>
        /// Any unpause during the trip is countered with a new pause.
        /// </summary>
        private void OnPause(bool pauseState)
        {
            if (!pauseState)
                _pause.Fire(true);
        }

        /// <summary>
        /// Unlike SetMarker, an island the journey manager does not list keeps its current
        /// visibility.
        /// </summary>
        public void UpdateMarker()
        {
            var index = _journeyManager.GetAvailableIsland(_model.Index);
            if (_marker != null && index != null)
                _marker.Hide = !index.Open;
        }

        private OpenSignal<BackToRaftPopupManager> _openSignal;
        private Marker _boatMarker;
        /// <summary>
        /// Requires _boatView to be set. The marker uid includes the boat's instance ID, the marker
        /// sits one unit above the boat, and its support uid is "ReturnRaft". The popup signal is
        /// cached for ActionOnMarker.
        /// </summary>
        public void CreateBoatMarker()
        {
            Debug.Log("create boat marker, tutor done= " + TutorDone());
            _boatMarker = new Marker(
                "Boat"+_boatView.gameObject.GetInstanceID(),
                "boat",
                _boatView.gameObject.transform.position + Vector3.up,
                7.5f,
                true,
                false,
                false,
                ActionOnMarker);
            _boatMarker.SupportUid = "ReturnRaft";
            _listenMarker.Fire(_boatMarker);
            _openSignal=_windows.Window<BackToRaftPopupManager>();
        }

        public void DestroyMarkers()
        {
            if (_boatMarker != null)
            {
                _unlistenMarker.Fire(_boatMarker);
            }

            if (_marker != null)
                _unlistenMarker.Fire(_marker);
        }

        /// <summary>
        /// Replace mode is always reset. The back-to-raft popup opens only when the tutorial is
        /// done or _questWithNameExitFromIsland is true.
        /// </summary>
        private void ActionOnMarker()
        {
            Debug.Log("Click me "+TutorDone()+","+_questWithNameExitFromIsland);
            _replaceSignals.ResetReplace.Fire();
            if (TutorDone()||_questWithNameExitFromIsland)
            _openSignal.Fire();
        }

        /// <summary>
        /// The tutorial counts as done when there is no tutorial data at all.
        /// </summary>
        private bool TutorDone()
        {
            return _tutorialManager.GetJson() == null ||
                   _tutorialManager.GetJson().IsTutorialDone;
        }

        private bool _questWithNameExitFromIsland=false;
 
        public IslandModel GetModel()
        {
            return _model;
        }
    }
}

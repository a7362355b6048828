/*
 * Tracks every placed construction piece by section uid, mirrors each one into the Building grid
 * and spawns its prefab under one shared container. Placement fills in a Section, registers it in
 * the grid, then builds and wires the GameObject: outline, Zenject injection and station
 * registration. Load rebuilds everything from the saved BuilderJson. Removing a piece then
 * removes, in a chain, each neighbour that no longer has support. Save and SaveTutorial write
 * nothing until Load or LoadTutorial has set _loaded. The shark radius and raft extents are
 * recomputed after each placement and removal.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Construct.Intereface;
using Construct.Model;
using Installers;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace Construct.Controllers
{
    public class Builder
    {
        /// <summary>
        /// Tag given to every spawned piece in Instantiate.
        /// </summary>
        private const string _builTag = "Build";
        /// <summary>
        /// Layer index given to any piece that carries a UIStationComponent.
        /// </summary>
        private const int _layerStation = 19;
        /// <summary>
        /// Layer index given to pieces whose Kind is HighStructure.
        /// </summary>
        private const int _layerHighStructure = 25;
        
        private readonly Building _building;
        /// <summary>
        /// Keyed by section uid. Create keeps the keys unique by regenerating a clashing uid, and
        /// RemoveObject and Find look pieces up by the same key.
        /// </summary>
        private readonly Dictionary<string, ConstructionInstance> _instances = new Dictionary<string, ConstructionInstance>();
        private readonly Constructions _constructions;
        private readonly DiContainer _diContainer;
        private readonly StationManager _stationManager;
        private readonly Coordinates _coordinates;
        private readonly WoodChop _woodChop;
        private readonly IDataService _dataService;
        private readonly GraphicsSetting _graphics;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly ConstructionCreate _constructionCreate;
        private readonly BuildingsChange _buildingsChange;

        /// <summary>
        /// Parent of all spawned pieces. CreateParent replaces it with a new root object on each
        /// Load that gets past the scene check.
        /// </summary>
        private Transform _container;
        /// <summary>
        /// Gates Save and SaveTutorial. It is set at the end of Load or LoadTutorial, so pieces
        /// recreated during loading are not written back.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Cached results of RecalculateRaftSize. They stay 0 until the first placement or removal,
        /// which the getters below handle.
        /// </summary>
        private float _recommendedRadiusForShark;
        private float _raftSizeByCoordX;
        private float _raftSizeByCoordZ;
        /// <summary>
        /// Persistence keys resolved once through SettingsPrefs; one holds the full build and the
        /// other the tutorial build.
        /// </summary>
        private string _saveKey;
        private string _saveTutorialKey;

        public Builder(Building building, IDataService dataService, Constructions constructions, DiContainer diContainer,
            StationManager stationManager, Coordinates coordinates, GraphicsSetting graphics, WoodChop woodChop, 
            PlayerPositionManager playerPositionManager, ConstructionCreate constructionCreate, BuildingsChange buildingsChange)
        {
            _building = building;
            _dataService = dataService;
            _constructions = constructions;
            _diContainer = diContainer;
            _stationManager = stationManager;
            _coordinates = coordinates;
            _woodChop = woodChop;
            _graphics = graphics;
            _playerPositionManager = playerPositionManager;
            _constructionCreate = constructionCreate;
            _buildingsChange = buildingsChange;

            _saveKey = SettingsPrefs.GetKey("Builder");
            _saveTutorialKey = SettingsPrefs.GetKey("BuilderTutorial");
        }

        /// <summary>
        /// Player-facing placement: returns null when the construction is missing or the grid slot
        /// at this position and placement is taken. On success the whole build is saved.
        /// </summary>
        public ConstructionInstance Create(Construction construction, Air placement, Vector3 position, 
            Quaternion rotation)
        {
            if (construction == null) { return null; }
            if (!_building.IsEmpty(position, placement)) { return null; }

            // Snaps the world position to a grid Location, which becomes the section's grid
            // address.
            Location loc = _coordinates.ToGrid(position);
            Section section = new Section(loc, placement, construction.Uid, position, rotation);
            ConstructionInstance instance = Create(section, construction);
			
            Save();
            return instance;
        }

        /// <summary>
        /// Shared by player placement, Load and LoadTutorial. It registers the section in the grid
        /// and spawns its object, but does not save.
        /// </summary>
        public ConstructionInstance Create(Section section, Construction construction)
        {
            // A null section is rejected with an exception whose message names the construction
            // uid, so construction itself must not be null.
            if (section == null)
            {
                throw new System.NullReferenceException("Can't add null section construction: " + construction.Uid);
            }

            // Fires for every piece, including each one restored by Load and LoadTutorial, before
            // the piece exists in the scene.
            _constructionCreate.Fire(construction.Uid);

            // Saved data can carry a uid that is already in use. Regenerating until it is unused
            // keeps the _instances.Add at the end of Instantiate from throwing on a duplicate key.
            while(_instances.ContainsKey(section.Uid))
            {
                section.GenerateGuid();
            }

            _building.Add(section);
            return Instantiate(section, construction);
        }

        /// <summary>
        /// Builds the GameObject for a section and registers it. Every step that needs the
        /// instance's components runs after they have been added and injected.
        /// </summary>
        private ConstructionInstance Instantiate(Section section, Construction construction)
        {	
            // Only the Y rotation is kept, taken from section.Angle. The object is parented to
            // _container.
            GameObject constructionObject = Object.Instantiate(construction.Prefab, section.Position, 
                Quaternion.Euler(0f, section.Angle, 0f), _container);
            // Multiplies the prefab's own scale, so a Scale of 2 on a prefab scaled 0.5 gives 1.
            constructionObject.transform.localScale *= construction.Scale;

            if (construction.Kind == Construction.ConstructionKind.HighStructure)
            {
                constructionObject.layer = _layerHighStructure;
            }

            ConstructionInstance instance = constructionObject.AddComponent<ConstructionInstance>().Set(section);

            // Foundations, pillars, walls and ladders get no highlight. The test is a substring
            // match, except for the exact match on "Pillar".
            if (instance.Element.Contains("Foundation")
                || instance.Element.Equals("Pillar")
                || instance.Element.Contains("Wall")
                || instance.Element.Contains("Ladder"))
            {
                
            }
            else
            {
                // Every other piece gets a green outline, 8 wide and disabled, which
                // UIBuildingHighlight receives to switch on.
                var outline = constructionObject.AddComponent<Outline>();
				outline.OutlineColor = Color.green;
				outline.OutlineWidth = 8;
				outline.enabled = false;

                constructionObject.AddComponent<UIBuildingHighlight>().SetMaterial(outline);
            }

            // Runs after the Outline and highlight components are added, so they are injected
            // along with the prefab's own components.
            _diContainer.InjectGameObject(constructionObject);

            instance.tag = _builTag;
            // Station pieces get the station layer, a per-piece uid and registration with the
            // StationManager.
            UIStationComponent stationComponent = instance.GetComponent<UIStationComponent>();

            if (stationComponent != null)
            {
                instance.gameObject.layer = _layerStation;
                // Appends the section uid so that two copies of one station prefab get separate
                // ids. For example, "Station" and "abc" give "Station.abc". The uid is set before
                // InitializeStation so the station is registered under this id.
                string stationUid = stationComponent.Uid + "." + section.Uid;
                stationComponent.Uid = stationUid;
                _stationManager.InitializeStation(stationComponent);

                var collectorController = instance.GetComponent<CollectorController>();
                if (collectorController != null)
                    collectorController.Uid = stationUid;

                // For the first recipe, each consume index whose stored quantity at the same cell
                // index meets the required amount is shown. For example, 5 stored against 3 needed
                // shows that index, and 2 against 3 does not.
                ChristmasTreeView christmasTreeView = instance.GetComponent<ChristmasTreeView>();
                if(christmasTreeView != null)
                {
                    var stationInstance = _stationManager.FindInstance(stationComponent.Uid);
                    for (var index = 0; index < stationInstance.Recipes[0].Consume.Length; index++)
                    {
                        if (stationInstance.StorageInput.Cells[index].Quantity >= stationInstance.Recipes[0].Consume[index].Amount)
                            christmasTreeView.Show(index);
                    }
                }
            }

            // The key is the section uid made unique in Create. The raft size is refreshed only
            // after the piece is in the dictionary, so it counts this piece.
            _instances.Add(instance.Uid, instance);
            RecalculateRaftSize();
            return instance;
        }

        /// <summary>
        /// Shark radius and raft extents are recomputed on every placement and removal; the
        /// radius is the farthest piece from the origin plus 6, e.g. 4.2 gives 10.2.
        /// </summary>
        private void RecalculateRaftSize()
        {
            _recommendedRadiusForShark = MostDistantConstruction() + 6f;
            _raftSizeByCoordX = MostDistantCoord("x");
            _raftSizeByCoordZ = MostDistantCoord("z");
        }

        /// <summary>
        /// Exact, case-sensitive element match against every placed piece, unlike GetFirst's
        /// substring match.
        /// </summary>
        public bool IsItemAlreadyBuilded(string element)
        {
            foreach (var instance in _instances)
            {
                if (instance.Value.Element.Equals(element))
                    return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// One entry per piece, so duplicates are kept: two foundations give the element twice.
        /// </summary>
        public List<string> GetBuildedItems()
        {
            List<string> itemsBuild = new List<string>();
            foreach (var instance in _instances)
            {
                itemsBuild.Add(instance.Value.Element);
            }

            return itemsBuild;
        }

        /// <summary>
        /// Looks through the input storage of every placed station; a station without storage is
        /// passed over.
        /// </summary>
        public bool IsItemInChest(string element)
        {
            foreach (var instance in _instances)
            {
                var stationcomponent = instance.Value.gameObject.GetComponent<UIStationComponent>();

                if (stationcomponent != null)
                {
                    var station = _stationManager.FindInstance(stationcomponent.Uid);
                    if (station == null || station.StorageInput == null || station.StorageInput.Cells == null)
                        continue;

                    for (int i = 0; i < station.StorageInput.Cells.Length; i++)
                    {
                        if (station.StorageInput.Cells[i].Thing != null)
                        {
                            // Compares the stored thing's uid exactly with the element name.
                            if (station.StorageInput.Cells[i].Thing.Uid.Uid == element)
                                return true;
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Returns without writing before any load has finished.
        /// </summary>
        public void Save()
        {
            if (!_loaded) { return; }

            // Listeners receive the current element list before the sections are written under
            // _saveKey.
            _buildingsChange.Fire(GetBuildedItems());
            
            BuilderJson saveData = new BuilderJson();
            foreach(KeyValuePair<string, ConstructionInstance> pair in _instances)
            {
                saveData.Sections.Add(pair.Value.Section);
            }

            _dataService.SetObject(_saveKey, saveData);
        }
        
        /// <summary>
        /// Writes at most one section each for FishNet, RainCatcher and Boat under the tutorial
        /// key, and drops everything else. For example, two FishNets and one Boat give two saved
        /// sections.
        /// </summary>
        public void SaveTutorial()
        {
            if (!_loaded) { return; }

            BuilderJson saveData = new BuilderJson();

            var elemSaveCount = new Dictionary<string, int>();
            elemSaveCount["FishNet"] = 0;
            elemSaveCount["RainCatcher"] = 0;
            elemSaveCount["Boat"] = 0;

            foreach (KeyValuePair<string, ConstructionInstance> pair in _instances)
            {
                if (pair.Value.Element == "FishNet" || pair.Value.Element == "RainCatcher" || pair.Value.Element == "Boat")
                {
                    // The counter keeps rising past 1, but only the first piece of each element
                    // found while enumerating is saved.
                    if (elemSaveCount[pair.Value.Element] < 1)
                    {
                        saveData.Sections.Add(pair.Value.Section);
                    }

                    elemSaveCount[pair.Value.Element] += 1;
                }
            }

            _dataService.SetObject(_saveTutorialKey, saveData);
        }

        /// <summary>
        /// Each call makes a new root object tagged "BuildFoundation"; any previous container is
        /// left as it is.
        /// </summary>
        private void CreateParent()
        {
            _container = new GameObject("Construction").transform;
            _container.tag = "BuildFoundation";
        }

        /// <summary>
        /// Rebuilds the full build from save data. In the Map, Splash and GameOver scenes it
        /// returns at once, leaving _instances and _loaded unchanged.
        /// </summary>
        public void Load()
        {
            if (SceneManager.GetActiveScene().name == "Map" || SceneManager.GetActiveScene().name == "Splash" || SceneManager.GetActiveScene().name == "GameOver")
            {
                return;
            }

            // Only the dictionary is emptied here; this step does not destroy objects or clear the
            // Building grid.
            _instances?.Clear();
            
            CreateParent();

            var data = _dataService.GetObject<BuilderJson>(_saveKey);
            if(data != null)
            {
                _container.DestroyChildren();
                foreach(Section section in data.Sections)
                {
                    // Renames legacy element names to their current ones before lookup, for
                    // example "Wall" to "WoodenWall".
                    switch(section.Element)
                    {
                        case "Wall":
                            section.Element = "WoodenWall";
                            break;
                        case "Fence":
                            section.Element = "WoodenFence";
                            break;
                        case "Foundation":
                            section.Element = "WoodenFoundation";
                            break;
                        default:
                            break;
                    }

                    Construction construction;
                    // A saved element with no matching construction is skipped and dropped from
                    // the next save.
                    if(_constructions.FindSafe(section.Element, out construction))
                    {
                        Create(section, construction);
                    }
                }
            }
            // Set even when nothing was saved, so later saves can write.
            _loaded = true;

			bool isGameScene = SceneManager.GetActiveScene().name == "Game";
			// The flag passed is true only in the "Game" scene.
			_woodChop.ShowConstructions(isGameScene);

            // Runs after _loaded is set, once every saved piece has been recreated.
            RemoveUnnecessaryBuilding();

            // Reports the final element list, after the seasonal pieces are gone.
            _buildingsChange.Fire(GetBuildedItems());
        }

        /// <summary>
        /// Removes every placed piece of these seasonal and retired elements.
        /// </summary>
        private void RemoveUnnecessaryBuilding()
        {
            string[] elements = {"HalloweenPumpkin", "HalloweenStation", "ChristmasTreeStation", "LobsterTrap", "NetForCatching"};
            foreach (var element in elements)
            {
                // ToList copies the matching keys first, because RemoveObject changes _instances
                // and removing while enumerating it would throw.
                foreach (var uid in _instances.Where(i => i.Value.Element == element).Select(i => i.Key).ToList())
                {
                    RemoveObject(uid);
                }
            }
        }

        /// <summary>
        /// Unlike Load, it has no scene check, clears nothing, creates no container and renames no
        /// elements; restored pieces are added to whatever is already placed.
        /// </summary>
        public void LoadTutorial()
        {
            var dataTutorial = _dataService.GetObject<BuilderJson>(_saveTutorialKey);
            if (dataTutorial != null)
            {
                foreach (Section section in dataTutorial.Sections)
                {
                    Construction construction;
                    if (_constructions.FindSafe(section.Element, out construction))
                    {
                        Create(section, construction);
                    }
                }
            }

            _loaded = true;
        }

        /// <summary>
        /// Returns false for an unknown uid, or when the piece is the last Ground-type piece.
        /// Otherwise it removes the piece and, through RemoveChilds, any neighbour left without
        /// support.
        /// </summary>
        public bool RemoveObject(string uid)
        {
            try
            {
                // An unknown uid throws KeyNotFoundException here, which the catch below turns
                // into false.
                var instance = _instances[uid];
                var element = _constructions.Find(instance.Section.Element);
				Debug.Log("remove "+instance.Element);

				// Every piece except "ColliderBarrier" gets the wood chop effect. It is placed at
				// the position offset by the BoxCollider centre when a BoxCollider exists.
				if (instance.Element != "ColliderBarrier")
				{
					if (instance.GetComponent<BoxCollider>() != null)
					{
						_woodChop.Show(instance.transform.position + instance.GetComponent<BoxCollider>().center);
					}
					else
					{
						_woodChop.Show(instance.transform.position);
					}
				}
            
                // Ground pieces are counted over all placed pieces. With one or none left, removal
                // is refused and the piece stays.
                if (element.SectionType == SectionType.Ground && CountGround() <= 1)
                {
                    return false;
                }

                // Every IDestroyable in the piece's hierarchy is told before the piece leaves the
                // grid.
                IDestroyable[] destroyable = instance.GetComponentsInChildren<IDestroyable>();
                foreach (IDestroyable destroyableObject in destroyable)
                {
                    destroyableObject.OnDestroyed();
                }

                // The piece leaves the grid and the dictionary before RemoveChilds runs, so
                // HasSupport on its neighbours no longer finds it. Each unsupported neighbour then
                // calls back into RemoveObject, so removal cascades.
                _building.Remove(instance.Section);
                _instances.Remove(uid);
                instance.Destory();

                RemoveChilds(instance);
                RecalculateRaftSize();
			
                return true;
            }
            catch(KeyNotFoundException e)
            {
                // Covers the unknown uid, and also any KeyNotFoundException raised inside the
                // steps above.
                Debug.Log("KeyNotFoundException " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Counts the placed pieces whose construction has the Ground section type; RemoveObject
        /// uses it to keep the last one.
        /// </summary>
        private int CountGround()
        {
            int i = 0;
            foreach (KeyValuePair<string, ConstructionInstance> pair in _instances)
            {
                Construction element = _constructions.Find(pair.Value.Section.Element);
                if (element.SectionType == SectionType.Ground)
                    i++;
            }
            return i;
        }

        /// <summary>
        /// Returns the position of the first section at `place` that has an empty neighbour slot
        /// with orientation `freePlace`. When an element can't be resolved or no slot is free, it
        /// returns (0, 50, 0).
        /// </summary>
        public Vector3 GetFreeSectionAir(Air place, Air freePlace)
        {
            Section[] sections = _building.GetSectionsByAir(place);
            foreach (Section section in sections)
            {
                Construction element = _constructions.Find(section.Element);
                if (element == null)
                {
                    return new Vector3(0, 50, 0);
                }
                // Neighbour slots are chosen by the element's own section type.
                SectionChild[] childs = GetChilds(section, element.SectionType);
                foreach (SectionChild child in childs)
                {
                    if (child.Orientation == freePlace && _building.IsEmpty(child, out Section free))
                    {
                        return section.Position;
                    }
                }
            }
            return new Vector3(0, 50, 0);
        }

        /// <summary>
        /// Visits the removed piece's neighbour slots for its section type and hands each one to
        /// TryRemoveChild. A null slot set or an unknown element does nothing.
        /// </summary>
        private void RemoveChilds(ConstructionInstance construction)
        {
            Construction element = _constructions.Find(construction.Element);
            if (element == null)
            {
                return;
            }
            SectionChild[] childs = GetChilds(construction.Section, element.SectionType);
            if (childs != null)
            {
                foreach (SectionChild child in childs)
                    TryRemoveChild(child);
            }
        }

        /// <summary>
        /// An occupied slot whose occupant no longer has support is removed through RemoveObject,
        /// which checks its own neighbours in turn.
        /// </summary>
        private void TryRemoveChild(SectionChild child)
        {
            if (!_building.IsEmpty(child, out Section neighbour) && !HasSupport(neighbour))
                RemoveObject(neighbour.Uid);
        }

        /// <summary>
        /// Uses the section's own support type, looked up by its element.
        /// </summary>
        public bool HasSupport(Section section)
        {
            return HasSupport(section, GetElement(section.Element).SupprotType);
        }

        /// <summary>
        /// Support must hold both ways. An occupied support slot counts only if one of that
        /// neighbour's own slots for its support type points back at this section. No slots, or no
        /// match, gives false.
        /// </summary>
        public bool HasSupport(Section section, SectionType supportType)
        {
            bool hasSupport = false;
            // Returns null for section types with no support mapping, so the result is false.
            SectionChild[] children = GetSupportChilds(section, supportType);
            if (children != null)
            {
                foreach (SectionChild child in children)
                {
                    if (!_building.IsEmpty(child, out Section neighbour))
                    {
                        // Slots are taken from the neighbour's point of view, so a piece that
                        // happens to sit in a support slot does not count unless it also treats
                        // this section as its child.
                        SectionChild[] reflectionChildren = GetChilds(neighbour, GetElement(neighbour.Element).SupprotType);
                        if (reflectionChildren != null)
                        {
                            foreach (var reflectionChild in reflectionChildren)
                            {
                                if (reflectionChild.CompareTo(section))
                                {
                                    hasSupport = true;
                                    break;
                                }
                            }
                        }
                        if (hasSupport)
                        {
                            break;
                        }
                    }
                }
            }
            return hasSupport;
        }

        /// <summary>
        /// Largest absolute x or z among pieces on the "Foundation" layer, plus 0.5. For example,
        /// foundations at x = -3 and x = 2 give 3.5. With no foundations, or a coord other than "x"
        /// or "z", the result is 0.5.
        /// </summary>
        private float MostDistantCoord(string coord)
        {
            float dist = 0f;

            foreach (var instance in _instances)
            {
				if (instance.Value.gameObject.layer == LayerMask.NameToLayer("Foundation"))
				{
					switch (coord)
					{
						case "x":
							if (Mathf.Abs(instance.Value.transform.position.x) > dist)
								dist = Mathf.Abs(instance.Value.transform.position.x);
							break;
						case "z":
							if (Mathf.Abs(instance.Value.transform.position.z) > dist)
								dist = Mathf.Abs(instance.Value.transform.position.z);
							break;
					}
				}
			}

            return dist + 0.5f;
        }
        
        /// <summary>
        /// Largest distance from the world origin of any placed piece; 0 when none are placed.
        /// </summary>
        private float MostDistantConstruction()
        {
            float dist = 0f;
            
            foreach (var instance in _instances)
            {
                if (instance.Value.transform.position.magnitude > dist)
                    dist = instance.Value.transform.position.magnitude;
            }

            return dist;
        }

        /// <summary>
        /// Computes the value when the cache is still 0, which is the case before any
        /// recalculation. After one, MostDistantCoord returns at least 0.5, so the cache is used.
        /// </summary>
        public float GetRaftLengthByCoordX()
        {
            if (_raftSizeByCoordX == 0f)
            {
                _raftSizeByCoordX = MostDistantCoord("x");
            }

            return _raftSizeByCoordX;
        }

        public float GetRaftLengthByCoordZ()
        {
            if (_raftSizeByCoordZ == 0f)
            {
                _raftSizeByCoordZ = MostDistantCoord("z");
            }
            
            return _raftSizeByCoordZ;
        }

        /// <summary>
        /// Floored at 6, which covers the case before any recalculation, when the cached radius is
        /// still 0. After recalculation it is already at least 6.
        /// </summary>
        public float GetRecommenedDistance()
        {
            return _recommendedRadiusForShark >= 6f ? _recommendedRadiusForShark : 6f;
        }

        /// <summary>
        /// Maps a section type to the section's own neighbour slots. InWater and InWaterConnected
        /// share the SupportGround slots, and other types give null.
        /// </summary>
        private SectionChild[] GetChilds(Section section, SectionType type)
        {
            switch (type)
            {
                case SectionType.Ground:
                    return section.Ground();
                case SectionType.Wall:
                    return section.Wall();
                case SectionType.Center:
                    return section.Center();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps a support type to the slots that can hold up this section. Center uses
        /// SupportBarrle, AirGround uses SupportAir, and unmapped types give null.
        /// </summary>
        private SectionChild[] GetSupportChilds(Section section, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return section.SupportGround();
                case SectionType.Wall:
                    return section.SupportWall();
                case SectionType.Center:
                    return section.SupportBarrle();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                case SectionType.AirGround:
                    return section.SupportAir();
                default:
                    return null;
            }
        }

        private Construction GetElement(string uid)
        {
            return _constructions.Find(uid);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown uid, unlike RemoveObject, which returns
        /// false.
        /// </summary>
        public ConstructionInstance Find(string uid)
        {
            return _instances[uid];
        }

        /// <summary>
        /// Counts pieces whose element equals `uid` exactly. An amount of 0 or less is always met.
        /// </summary>
        public bool IsBuild(string uid, int amount)
        {
            var count = _instances.Values.Count(x => x.Element == uid);
            return count >= amount;
        }

        /// <summary>
        /// Substring match, so "Wall" finds the first "WoodenWall" in dictionary order, or null
        /// when there is none.
        /// </summary>
        public ConstructionInstance GetFirst(string name)
        {
            return _instances.Values.FirstOrDefault(x => x.Element.Contains(name));
        }
        
        /// <summary>
        /// Only pieces with a UIStationComponent are passed on to the StationManager; others are
        /// ignored.
        /// </summary>
        public void Replace(ConstructionInstance instance)
        {
            UIStationComponent stationComponent = instance.GetComponent<UIStationComponent>();
            if (stationComponent == null) return;
            _stationManager.Replace(stationComponent);
        }

        /// <summary>
        /// Forgets every tracked piece without touching the grid, the scene objects or saved data.
        /// </summary>
        public void Clear()
        {
            _instances.Clear();
        }
    }
}

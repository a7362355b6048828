/*
 * Decides whether an island's entry requirements are met and, when they are not, opens the
 * requirement window for that island. CheckRequirements looks up the island's requirement set in
 * IslandRequired. It checks construction entries against the Builder and all other entries against
 * item counts in the StackContainer. On failure it fires the RequestManager window with a
 * DataForRequirementWindow. GetCost passes straight through to IslandRequired.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Containers.Controllers;
using DefaultNamespace.Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.Managers;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands {
    public class IslandCheckConditions {
        /// <summary>
        /// Payload handed to the requirement window: the whole requirement set together with the
        /// island it belongs to.
        /// </summary>
        public class DataForRequirementWindow {
            public IslandRequiredModel Requirements;
            public IslandModel Model;

            public DataForRequirementWindow(IslandRequiredModel requirements, IslandModel model) {
                Requirements = requirements;
                Model = model;
            }
        }

        private readonly Builder _builder;
        private readonly WindowsController _windows;
        private readonly StackContainer _container;
        private IslandRequired _required;
        
        OpenSignal<NoBoatWindowManager,string> _noBoatWindow;
        OpenSignal<RequestManager,DataForRequirementWindow>    _conditionsWindow;

        public IslandCheckConditions(Builder builder, WindowsController windows, IslandRequired required, StackContainer container) {
            _builder = builder;
            _windows = windows;
            _required = required;
            _container = container;
        }

        /// <summary>
        /// Returns true when every requirement holds or when the island has no entry; an empty
        /// requirement list also passes.
        /// </summary>
        public bool CheckRequirements(IslandModel model) {
            var      index        = model.Index;
            var requirements = _required.GetRequirements(index);
            if (requirements == null) {
                // Islands in archipelago 0, such as the tutorial index 0.1, pass without a log;
                // any other missing entry is logged but still treated as passable.
                if (index.Archipelago == 0) return true;
                Debug.LogError("[IslandCheckConditions] can't find requirements for island " + index);
                return true;
            }

            bool ok = true;
            // The first unmet requirement ends the loop, so the window receives the full set
            // rather than only the failing entries.
            foreach (var req in requirements.Requirements) {
                if (req.Constructions) {
                    if (!_builder.IsBuild(req.Uid, req.Count)) {
                        ok = false;
                        break;
                    }
                }
                else {
                    // For example, Uid "X" with Count 3 and Constructions false passes only if the
                    // container holds at least 3 of "X".
                    int count = _container.Count(req.Uid);
                    if (count < req.Count) {
                        ok = false;
                        break;
                    }
                }
            }

            if (!ok) {
                // The window signal is fetched again on each failure and kept in a field before it
                // is fired.
                _conditionsWindow = _windows.Window<RequestManager, DataForRequirementWindow>();
                _conditionsWindow.Fire(new DataForRequirementWindow(requirements, model));
            }

            return ok;
        }

        public IslandRequiredModel.CostModel GetCost(Index island) {
            return _required.GetCost(island);
        }
    }
}

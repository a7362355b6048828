/*
 * Popup telling the player that water or food is lacking and offering to open the station that
 * produces it. Open records the parent's close callback and the station name returned by the view.
 * OK then searches the scene for a UIStationComponent with that name, closes this popup, the
 * parent and the map interface, and fires OpenStation for it. Closing only fires OnBack.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Components;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class NeedWaterFoodWindowManager : AbstractWindowManager, IOpen<NeedWaterFoodWindowManager.Model>, IPopUp
    {
        private readonly NeedWaterFoodWindow _view;
        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;
        private readonly MapWindowInterfaceManager _mapWindowInterfaceManager;

        /// <summary>
        /// Set by Open and called unconditionally by OnOk, so Open must run with a non-null
        /// CloseParent before OK is pressed.
        /// </summary>
        private Action _closeParent;
        private string _stationName;

        public NeedWaterFoodWindowManager(NeedWaterFoodWindow view,
                                          OnBack onBack,
                                          OpenStation openStation,
                                          MapWindowInterfaceManager mapWindowInterfaceManager)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _openStation = openStation;
            _mapWindowInterfaceManager = mapWindowInterfaceManager;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
        }

        private void OnOk()
        {
            // Scans every live UIStationComponent on each press, and only the first whose Station
            // matches is used.
            var stations = GameObject.FindObjectsOfType<UIStationComponent>();
            foreach (var station in stations)
            {
                if (station.Station == _stationName)
                {
                    // Order matters: this popup, its parent and the map window are closed before
                    // the station is opened.
                    OnClose();
                    _closeParent();
                    _mapWindowInterfaceManager.Close();
                    _openStation.Fire(station);
                    return;
                }
            }
            // With no match nothing closes, and the popup stays open.
            Debug.LogError("[NeedWaterWindowManager] Can't find station " + _stationName);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        public void Open(Model value)
        {
            _closeParent = value.CloseParent;
            if (value.NeedWater)
            {
                _stationName = _view.SetNeedWater();
            }
            // Checked after water, so when both flags are set the food text and station name win.
            // With neither flag set, the name from the previous Open is kept.
            if (value.NeedFood)
            {
                _stationName = _view.SetNeedFood();
            }
        }

        public class Model
        {
            public Action CloseParent;
            public bool NeedWater;
            public bool NeedFood;
        }
    }
}

/*
 * Defines a boat activity that is never offered. IsActual returns false on every screen state.
 * Act, if called, opens an alert popup with a fixed string through the injected Transitions.
 * Settings holds serialized distance, raycast layer and per-level upgrade values that the shown
 * members do not read.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Setting.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Boat : IActivity
    {
        UIBoatComponent _current;
        readonly Settings _settings;
        readonly Caster _caster;
        readonly Transitions _transitions;

        [Serializable]
        public class Settings
        {
            [Serializable]
            public class BoatUpgrade
            {
                /// <summary>
                /// One upgrade step: the level it applies to and its distance and speed values.
                /// </summary>
                public int Level;
                public int Distance;
                public float Speed;
            }

            public float Distance = 2f;
            public LayerMask RayCastLayer;
            public BoatUpgrade[] Upgrades;
        }

        public Boat(Settings settings, Caster caster, Transitions transitions)
        {
            _settings = settings;
            _caster = caster;
            _transitions = transitions;
        }

        public string Icon => "function_icon_06";
        public int Priority => 500;
        /// <summary>
        /// Starts false and is not assigned elsewhere in this class, so Check reports false.
        /// </summary>
        bool _isCheck = false;
        public bool IsActual(ScreenState state)
        {
            // Both branches return false, so the activity is not actual in any state.
            if (state != ScreenState.Game)
                return false;

            return false;
        }

        public void Act()
        {
            _transitions.NoInternet.Fire("NoINternet");
        }

        public bool Check()
        {
            return _isCheck;
        }
        
        public class Transitions
        {
            /// <summary>
            /// Resolved by Zenject. It takes the popup's open signal from the windows controller
            /// once, at construction.
            /// </summary>
            [Inject]
            public Transitions(WindowsController window)
            {
                NoInternet = window.Window<AlertAttentionPopupManager, string>();
            }

            public readonly OpenSignal<AlertAttentionPopupManager, string> NoInternet;
        }
    }
}

using System;
using Acme.Interfaces;
using UnityEngine;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Movement stick of the HUD. OnTouch is raised when the player touches it; StopMove lets the
    /// knob go back to the centre.
    /// </summary>
    public class UIStick : MonoBehaviour, IJoypad
    {
        [SerializeField]
        private Transform _knob;

        public Action OnTouch { get; set; }

        public void StopMove()
        {
            _knob.localPosition = Vector3.zero;
        }

        public void Unlisten()
        {
            StopMove();
        }
    }
}

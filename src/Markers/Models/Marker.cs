/*
 * Holds one HUD marker's data. Identity, place, look and the tap action are fixed when it is
 * built, while a few public fields stay writable afterwards.
 */
using System;
using UnityEngine;

namespace Markers.Models
{
    /// <summary>
    /// A point of the world shown on the HUD (an island, a boat): its icon, place, look and the
    /// action a tap on it runs.
    /// </summary>
    public class Marker
    {
        public readonly string Uid;
        public readonly string Icon;
        public readonly Vector3 Position;
        public readonly Color Color;
        public readonly Color ArrowColor;
        public readonly float Size;
        public readonly bool ShowDistance;
        public readonly Action OnClick;

        public string SupportUid;
        public string NewRomb;
        public bool Hide;
        public bool WithArrow;
        public float ArrowSize;

        /// <summary>
        /// Coloured marker: both colours are taken as given. WithArrow, Hide and ShowDistance keep
        /// their default false, and ArrowSize stays 0 unless it is set later.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, Color color, Color arrowColor, Action onClick, float size)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            Color = color;
            ArrowColor = arrowColor;
            OnClick = onClick;
            Size = size;
        }

        /// <summary>
        /// Flag-driven marker: both colours are fixed to white. Neither constructor sets ArrowSize,
        /// so a caller that wants an arrow size writes it to the field.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, float size, bool withArrow, bool hide,
            bool showDistance, Action onClick)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            Size = size;
            WithArrow = withArrow;
            Hide = hide;
            ShowDistance = showDistance;
            OnClick = onClick;
            Color = Color.white;
            ArrowColor = Color.white;
        }
    }
}

using Things.Models;
using UnityEngine;

namespace Survival.Views.PrimitiveView.Models
{
    /// <summary>
    /// What the "item received" splash shows: an icon, a caption and optional reward lines.
    /// </summary>
    public class ItemAdd
    {
        public readonly Sprite Icon;
        public readonly string Text;
        public readonly SplashSub[] Subs;

        public ItemAdd(Sprite icon, string text) : this(icon, text, new SplashSub[0])
        {
        }

        public ItemAdd(Sprite icon, string text, SplashSub[] subs)
        {
            Icon = icon;
            Text = text;
            Subs = subs;
        }
    }
}

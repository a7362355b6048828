// Replacement for the maker's helpers (Acme.Helpers): extension methods that show/hide objects, clear children and wire buttons.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Acme.Helpers
{
    public static class UnityExtensions
    {
        public static void Activate(this GameObject gameObject)
        {
            gameObject.SetActive(true);
        }

        public static void Deactivate(this GameObject gameObject)
        {
            gameObject.SetActive(false);
        }

        public static void Activate(this Component component)
        {
            component.gameObject.SetActive(true);
        }

        public static void Deactivate(this Component component)
        {
            component.gameObject.SetActive(false);
        }

        public static void ListenClick(this Button button, Action onClick)
        {
            button.onClick.AddListener(() => onClick());
        }

        public static void UnlistenAll(this Button button)
        {
            button.onClick.RemoveAllListeners();
        }

        public static void DestroyChildren(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}

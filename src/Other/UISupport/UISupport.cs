/*
 * Keeps a static name-to-sprite lookup that a Zenject installer fills from sprites set in the
 * inspector. Image and tween helpers read from that lookup. Each lookup records the requested name
 * in UseSprites, skipping names already recorded there or in the saved list. A missing name is
 * recorded with a "Can't find sprite: " prefix and gets a fallback sprite, so callers usually get
 * a sprite back rather than null. The lookup is static, so it outlives any one installer instance.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    [CreateAssetMenu(menuName = "Other/Atlases", fileName = "Atlases")]
    public class UIAtlases : Zenject.ScriptableObjectInstaller<UIAtlases>
    {
        [SerializeField]
        private System.Collections.Generic.List<Sprite> _sprites = new System.Collections.Generic.List<Sprite>();

        /// <summary>
        /// Adds each serialized sprite under its asset name. A duplicate name makes Dictionary.Add
        /// throw; the message is logged and the exception rethrown, so the install fails.
        /// </summary>
        public override void InstallBindings()
        {
            foreach (var sprite in _sprites)
            {
                try
                {
                    DictionarySprites.Add(sprite.name, sprite);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                    throw;
                }
            }
        }


        private static readonly System.Collections.Generic.Dictionary<string, Sprite> DictionarySprites =
            new System.Collections.Generic.Dictionary<string, Sprite>();

        public static System.Collections.Generic.List<string> UseSprites = new System.Collections.Generic.List<string>();

        private static System.Collections.Generic.List<string> _savedUseSprites =
            new System.Collections.Generic.List<string>();

        /// <summary>
        /// Any lookup failure is caught, including a null name, which makes the indexer throw. The
        /// result is whichever sprite the dictionary enumerates first. If the dictionary is empty,
        /// ElementAt throws from inside the catch and the exception reaches the caller.
        /// </summary>
        public static Sprite GetSprite(string name)
        {
            try
            {
                var sprite = DictionarySprites[name];
                AddUseSprite(name);
                return sprite;
            }
            catch (System.Exception)
            {
                var errorSpriteName = "Can't find sprite: " + name;
                AddUseSprite(errorSpriteName);
                return DictionarySprites.Values.ElementAt(0);
            }
        }

        /// <summary>
        /// Moves the names recorded so far into the saved list, so AddUseSprite never records them
        /// again.
        /// </summary>
        public static void ClearUseSprite()
        {
            _savedUseSprites.AddRange(UseSprites);
            UseSprites.Clear();
        }

        private static void AddUseSprite(string name)
        {
            if (_savedUseSprites.Contains(name) || UseSprites.Contains(name))
            {
                return;
            }

            UseSprites.Add(name);
        }
    }

    public static class UISupport
    {
        /// <summary>
        /// A null or empty name hides the image. Otherwise the image is shown again if a sprite
        /// comes back, which the fallback in GetSprite makes the usual case.
        /// </summary>
        public static void SetSprite(this Image image, string spriteName)
        {
            if (!string.IsNullOrEmpty(spriteName))
            {
                if (UIAtlases.GetSprite(spriteName) != null)
                {
                    image.sprite = UIAtlases.GetSprite(spriteName);
                    if (!image.enabled)
                    {
                        image.enabled = true;
                    }
                }
                else
                {
                    image.enabled = false;
                }
            }
            else
            {
                image.enabled = false;
            }
        }

        public static Sprite GetSprite(string spriteName)
        {
            // Only the empty string short-circuits to null; a null name still goes to the lookup
            // and gets the fallback sprite.
            return (spriteName != string.Empty) ? UIAtlases.GetSprite(spriteName) : null;
        }

        public static Tweener DoAlpha(this CanvasGroup target, float endValue, float duration)
        {
            // Tweens CanvasGroup.alpha through a getter and setter. SetTarget ties the tween to
            // the group, so DOKill on the group can find it.
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }
    }
}

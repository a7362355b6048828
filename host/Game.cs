using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Acme.Gui;
using Acme.Gui.Controllers;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    /// <summary>
    /// Unity's part: builds the project and "Game" scene contexts from the game's installers, runs
    /// frames at a fixed step of game time, presses buttons of open views (and of the panels in
    /// them; "View.field[i]" for an array) and prints the screen.
    /// </summary>
    public class Game
    {
        public const float FrameTime = 0.05f;

        private Game()
        {
        }

        public static Game Boot()
        {
            Engine.Reset();
            Installers.Scenes.Register();
            SceneManager.LoadScene("Game");
            var game = new Game();
            game.Frame();
            game.Frame();
            return game;
        }

        public DiContainer Container => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public void Frame()
        {
            Engine.Step(FrameTime);
        }

        public void Wait(float seconds)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += FrameTime)
            {
                Frame();
            }
        }

        public void Pause(bool pause)
        {
            Engine.Send("OnApplicationFocus", !pause);
            Engine.Send("OnApplicationPause", pause);
            Frame();
        }

        /// <summary>
        /// Holds the joystick in a field of an open view, "View.field", pushed to (x, y), each -1..1,
        /// for the given seconds of frames, then lets it go.
        /// </summary>
        public void Stick(string target, float x, float y, float seconds)
        {
            var dot = target.IndexOf('.');
            var view = dot < 0 ? null : Views().LastOrDefault(v => v.GetType().Name == target.Substring(0, dot));
            var value = view == null ? null : FieldsOf(view).Where(f => f.Name == target.Substring(dot + 1)).Select(f => f.GetValue(view)).FirstOrDefault();
            var stick = value as GameObject ?? (value as Component)?.gameObject;
            var drag = stick?.GetComponent<UnityEngine.EventSystems.IDragHandler>();
            if (drag == null)
            {
                throw new ArgumentException(target + " holds no joystick");
            }

            RequireShown(target, stick.transform);

            var pointer = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(x, y), delta = new Vector2(x, y) };
            stick.GetComponent<UnityEngine.EventSystems.IPointerDownHandler>()?.OnPointerDown(pointer);
            drag.OnDrag(pointer);
            Wait(seconds);
            stick.GetComponent<UnityEngine.EventSystems.IPointerUpHandler>()?.OnPointerUp(pointer);
            Frame();
        }

        /// <summary>The phone's back key: Escape is released during one frame.</summary>
        public void Back()
        {
            Input.KeysUp.Add(KeyCode.Escape);
            Frame();
            Input.KeysUp.Clear();
        }

        public void Quit()
        {
            Engine.Send("OnApplicationQuit");
            Engine.Reset();
        }

        /// <summary>
        /// Presses the button held in a field of an open view: "View.field", "View.field[i]" (the i-th of a list)
        /// or a path through the view's parts, "View.field[i].field".
        /// </summary>
        public void Tap(string target)
        {
            var dot = target.IndexOf('.');
            if (dot < 0)
            {
                throw new ArgumentException("tap View.field");
            }

            var viewName = target.Substring(0, dot);
            var view = Views().LastOrDefault(v => v.GetType().Name == viewName);
            if (view == null)
            {
                throw new ArgumentException(viewName + " is not open");
            }

            object value = view;
            foreach (var part in target.Substring(dot + 1).Split('.'))
            {
                value = Part(value, part);
            }

            // A field of the view (or a path through its parts), or else a button the view made at run time, by its name.
            var button = ButtonIn(value)
                ?? view.GetComponentsInChildren<Button>(false).LastOrDefault(b => b.gameObject.name == target.Substring(dot + 1));
            if (button == null)
            {
                throw new ArgumentException(target + " holds no button");
            }

            RequireShown(target, button);
            Press(button, 0f);
        }

        /// <summary>Holds the button of "View.field" (as tap finds it) down for S seconds of frames, then lets go.</summary>
        public void Hold(string target, float seconds)
        {
            var dot = target.IndexOf('.');
            var view = dot < 0 ? null : Views().LastOrDefault(v => v.GetType().Name == target.Substring(0, dot));
            object value = view;
            foreach (var part in view == null ? new string[0] : target.Substring(dot + 1).Split('.'))
            {
                value = Part(value, part);
            }

            var button = ButtonIn(value);
            if (button == null)
            {
                throw new ArgumentException(target + " holds no button");
            }

            RequireShown(target, button);
            Press(button, seconds);
        }

        /// <summary>
        /// As Unity's event system: press, held for the seconds given, and release (to the nearest
        /// handler up the hierarchy), then the click.
        /// </summary>
        private void Press(Button button, float seconds)
        {
            var pointer = new UnityEngine.EventSystems.PointerEventData(null);
            button.GetComponentInParent<UnityEngine.EventSystems.IPointerDownHandler>()?.OnPointerDown(pointer);
            Wait(seconds);
            button.GetComponentInParent<UnityEngine.EventSystems.IPointerUpHandler>()?.OnPointerUp(pointer);
            button.onClick.Invoke();
            Frame();
        }

        private static object Part(object value, string part)
        {
            var bracket = part.IndexOf('[');
            var name = bracket < 0 ? part : part.Substring(0, bracket);
            value = value == null ? null : FieldsOf(value).Where(f => f.Name == name).Select(f => f.GetValue(value)).FirstOrDefault();
            if (bracket < 0)
            {
                return value;
            }

            // The i-th of a list, or the i-th child of a part of the view (a cell made at run time).
            var index = int.Parse(part.Substring(bracket + 1).TrimEnd(']'), System.Globalization.CultureInfo.InvariantCulture);
            if (value is Component component)
            {
                return index < component.transform.childCount ? component.transform.GetChild(index) : null;
            }

            return value is IList list && index < list.Count ? list[index] : null;
        }

        /// <summary>Clicks an object of the world by its name (OnMouseUpAsButton, as a tap on its collider).</summary>
        public void Click(string name)
        {
            var target = Engine.Behaviours.LastOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy && Clicker(b) != null);
            if (target == null)
            {
                throw new ArgumentException(name + " is not shown");
            }

            Clicker(target).Invoke(target, null);
            Frame();
        }

        private static MethodInfo Clicker(MonoBehaviour behaviour)
        {
            return behaviour.GetType().GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// The shown 2D objects of the world (sprites): name, sprite, place, and whether a click reaches them;
        /// then the other objects a click reaches (a collider and a click handler, as a placed station or a chest)
        /// and the animations that pulse.
        /// </summary>
        private static string World()
        {
            var text = new StringBuilder();
            foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
            {
                var go = sprite.gameObject;
                var position = go.transform.position;
                var click = go.GetComponents<MonoBehaviour>().Any(b => Clicker(b) != null) ? " [click]" : string.Empty;
                text.AppendLine(FormattableString.Invariant($"  {go.name}: {(sprite.sprite != null ? sprite.sprite.name : "-")} ({position.x:0.#}, {position.y:0.#}){click}"));
            }

            foreach (var go in UnityEngine.Object.FindObjectsOfType<Collider>().Select(c => c.gameObject).Distinct()
                .Where(g => g.GetComponent<SpriteRenderer>() == null && g.GetComponents<MonoBehaviour>().Any(b => Clicker(b) != null)))
            {
                var position = go.transform.position;
                text.AppendLine(FormattableString.Invariant($"  {go.name}: - ({position.x:0.#}, {position.y:0.#}, {position.z:0.#}) [click]"));
            }

            foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>().Where(a => a.GetBool("Pulse")))
            {
                text.AppendLine("  " + animator.name + ": pulsing");
            }

            return text.Length == 0 ? string.Empty : "[World]" + Environment.NewLine + text;
        }

        /// <summary>The open windows (bottom to top) and the HUD, with the texts and buttons they show.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            foreach (var view in Views())
            {
                if (view == null || !view.gameObject.activeInHierarchy)
                {
                    continue;
                }

                text.AppendLine("[" + view.GetType().Name + "]");
                foreach (var field in FieldsOf(view))
                {
                    var value = field.GetValue(view);
                    var items = value is IList list && !(value is string) ? list.Cast<object>().ToList() : new List<object> { value };
                    for (var i = 0; i < items.Count; i++)
                    {
                        var shown = Describe(items[i]);
                        if (shown != null)
                        {
                            text.AppendLine("  " + field.Name + (items[i] == value ? string.Empty : "[" + i + "]") + ": " + shown);
                        }
                    }
                }
            }

            text.Append(World());
            return text.ToString().TrimEnd();
        }

        private IEnumerable<MonoBehaviour> Views()
        {
            var hud = UnityEngine.Object.FindObjectOfType<UIHudController>();
            foreach (var panel in hud != null ? hud.Panels : Enumerable.Empty<MonoBehaviour>())
            {
                yield return panel;
            }

            var windows = UnityEngine.Object.FindObjectOfType<SceneContext>()?.Container.TryResolve<WindowsController>();
            foreach (var manager in windows != null ? windows.Opened : Enumerable.Empty<Acme.Gui.Abstractions.AbstractWindowManager>())
            {
                yield return manager.View;
                foreach (var panel in manager.View.GetComponentsInChildren<Acme.Gui.Abstractions.AbstractPanel>(false))
                {
                    yield return panel;
                }
            }
        }

        private static IEnumerable<FieldInfo> FieldsOf(object view)
        {
            for (var type = view.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        private static Button ButtonIn(object value)
        {
            if (value is Button button)
            {
                return button;
            }

            return value is Component component ? component.GetComponentInChildren<Button>(true) : null;
        }

        private static string Describe(object value)
        {
            switch (value)
            {
                case Text label:
                    return label.gameObject.activeInHierarchy ? "\"" + label.text + "\"" + (label.color == Color.red ? " (red)" : string.Empty) : null;
                case Button button:
                    return button.gameObject.activeInHierarchy ? (button.interactable ? "[button]" : "[button, off]") : null;
                case Image image:
                    return Shown(image) ? "<" + image.sprite.name + ">" : null;
                case Component component when component.gameObject.activeInHierarchy && component.gameObject.scene.IsValid():
                    if (component.GetComponentInChildren<Acme.Gui.Abstractions.AbstractPanel>(false) != null)
                    {
                        return null; // the panels in it are shown on their own
                    }

                    var texts = component.GetComponentsInChildren<Graphic>(false)
                        .Select(g => g is Text t ? Describe(t) : g is Image i && Shown(i) ? "<" + i.sprite.name + ">" : null)
                        .Where(t => t != null).ToArray();
                    var childButton = component.GetComponentInChildren<Button>(false);
                    if (texts.Length == 0 && childButton == null)
                    {
                        return null;
                    }

                    return string.Join(" ", texts) + (childButton != null ? " [button]" : string.Empty);
                default:
                    return null;
            }
        }

        /// <summary>Drags the item of a cell shown in an open view onto another cell: "View.field i View.field j".</summary>
        public void Drag(string from, int fromIndex, string to, int toIndex)
        {
            var source = CellIn(from, fromIndex);
            var target = CellIn(to, toIndex);
            source.OnBeginDrag(null);
            target.OnDrop(null);
            Frame();
        }

        private UIDragCell CellIn(string target, int index)
        {
            var dot = target.IndexOf('.');
            var view = dot < 0 ? null : Views().LastOrDefault(v => v.GetType().Name == target.Substring(0, dot));
            var display = view == null ? null : FieldsOf(view).Where(f => f.Name == target.Substring(dot + 1))
                .Select(f => f.GetValue(view)).FirstOrDefault() as UIDragContainerDisplay;
            if (display == null || index < 0 || index >= display.Cells.Count)
            {
                throw new ArgumentException(target + " shows no cell " + index);
            }

            RequireShown(target, display.Cells[index]);

            return display.Cells[index];
        }

        /// <summary>A touch reaches only a control that is shown (and, for a button, interactable), as on a phone.</summary>
        private static void RequireShown(string target, Component control)
        {
            if (!control.gameObject.activeInHierarchy || control is Selectable selectable && !selectable.interactable)
            {
                throw new ArgumentException(target + " is not shown");
            }
        }

        private static bool Shown(Image image)
        {
            return image.gameObject.activeInHierarchy && image.enabled && image.sprite != null;
        }
    }
}

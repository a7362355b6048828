using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Acme.Gui;
using Acme.Gui.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    /// <summary>
    /// Unity's part: builds the project and "Game" scene contexts from the game's installers, runs
    /// frames at a fixed step of game time, presses buttons of open views and prints the screen.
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

        public void Quit()
        {
            Engine.Send("OnApplicationQuit");
            Engine.Reset();
        }

        /// <summary>Presses the button held in a field of an open view: "View.field".</summary>
        public void Tap(string target)
        {
            var dot = target.IndexOf('.');
            if (dot < 0)
            {
                throw new ArgumentException("tap View.field");
            }

            var viewName = target.Substring(0, dot);
            var fieldName = target.Substring(dot + 1);
            var view = Views().LastOrDefault(v => v.GetType().Name == viewName);
            if (view == null)
            {
                throw new ArgumentException(viewName + " is not open");
            }

            // A field of the view, or else a button the view made at run time, by its name.
            var field = FieldsOf(view).FirstOrDefault(f => f.Name == fieldName);
            var button = field != null
                ? ButtonIn(field.GetValue(view))
                : view.GetComponentsInChildren<Button>(false).LastOrDefault(b => b.gameObject.name == fieldName);
            if (button == null)
            {
                throw new ArgumentException(target + " holds no button");
            }

            button.onClick.Invoke();
            Frame();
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

        /// <summary>The shown 2D objects of the world (sprites): name, sprite, place, and whether a click reaches them.</summary>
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
                    var shown = Describe(field.GetValue(view));
                    if (shown != null)
                    {
                        text.AppendLine("  " + field.Name + ": " + shown);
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
                    return label.gameObject.activeInHierarchy ? "\"" + label.text + "\"" : null;
                case Button button:
                    return button.gameObject.activeInHierarchy ? (button.interactable ? "[button]" : "[button, off]") : null;
                case Component component when component.gameObject.activeInHierarchy:
                    var texts = component.GetComponentsInChildren<Text>(false).Select(t => "\"" + t.text + "\"").ToArray();
                    var button2 = component.GetComponentInChildren<Button>(false);
                    if (texts.Length == 0 && button2 == null)
                    {
                        return null;
                    }

                    return string.Join(" ", texts) + (button2 != null ? " [button]" : string.Empty);
                default:
                    return null;
            }
        }
    }
}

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
            var index = -1;
            var bracket = fieldName.IndexOf('[');
            if (bracket > 0)
            {
                index = int.Parse(fieldName.Substring(bracket + 1).TrimEnd(']'));
                fieldName = fieldName.Substring(0, bracket);
            }

            var view = Views().LastOrDefault(v => v.GetType().Name == viewName);
            if (view == null)
            {
                throw new ArgumentException(viewName + " is not open");
            }

            var value = FieldsOf(view).Where(f => f.Name == fieldName).Select(f => f.GetValue(view)).FirstOrDefault();
            if (index >= 0)
            {
                value = value is IList list && index < list.Count ? list[index] : null;
            }

            var button = ButtonIn(value);
            if (button == null)
            {
                throw new ArgumentException(target + " holds no button");
            }

            button.onClick.Invoke();
            Frame();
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
                case Component component when component.gameObject.activeInHierarchy:
                    var texts = component.GetComponentsInChildren<Text>(false).Select(Describe).ToArray();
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

            return display.Cells[index];
        }
    }
}

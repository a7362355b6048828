// Replacement for the maker's GUI framework (Acme.Gui.Controllers.WindowsController): the stack of open windows.
// Window<TManager>() hands out a signal whose Fire opens that window over the current one; OnBack closes the top
// window, OnBackFull every window down to the root one. Each window's manager and view are made once, on first open,
// unless the container binds that manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Controllers
{
    public class WindowsController
    {
        private class Entry
        {
            public AbstractWindowManager Manager;
            public bool Hidden;
            public bool Listening;

            public void Unlisten()
            {
                if (!Listening) return;
                Listening = false;
                Manager.Unlisten();
            }
        }

        private readonly DiContainer _container;
        private readonly Dictionary<Type, AbstractWindowManager> _managers = new Dictionary<Type, AbstractWindowManager>();
        private readonly List<Entry> _stack = new List<Entry>();

        // The scene's HUD, the root that windows attach under.
        [InjectOptional]
        private UIHudController _hud;

        public WindowsController(DiContainer container, OnBack onBack, OnBackFull onBackFull)
        {
            _container = container;
            onBack.Listen(Back);
            onBackFull.Listen(BackFull);
        }

        /// Stand-in-only: the open windows, bottom to top.
        public IEnumerable<AbstractWindowManager> Opened => _stack.Select(e => e.Manager).ToList();

        /// The open windows, counting the scene's HUD as the root window beneath them.
        public int OpenWindows()
        {
            return _stack.Count + (_hud != null ? 1 : 0);
        }

        public OpenSignal<TManager> Window<TManager>() where TManager : AbstractWindowManager
        {
            return new OpenSignal<TManager>(() => Open(Manager(typeof(TManager)), null));
        }

        public OpenSignal<TManager, TArg> Window<TManager, TArg>() where TManager : AbstractWindowManager, IOpen<TArg>
        {
            return new OpenSignal<TManager, TArg>(value =>
            {
                var manager = Manager(typeof(TManager));
                Open(manager, () => ((IOpen<TArg>)manager).Open(value));
            });
        }

        private AbstractWindowManager Manager(Type type)
        {
            if (_managers.TryGetValue(type, out var manager)) return manager;

            // A manager the game binds (one that others inject as well) is opened as that instance.
            manager = (AbstractWindowManager)_container.ResolveAll(type, null, false).FirstOrDefault();
            if (manager != null)
            {
                _managers[type] = manager;
                return manager;
            }

            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                .OrderByDescending(c => c.GetParameters().Length).First();
            var viewType = constructor.GetParameters().Select(p => p.ParameterType)
                .First(t => typeof(AbstractWindowPrefab).IsAssignableFrom(t));

            // The view starts hidden, so its Awake runs when the window is first shown, after injection.
            var gameObject = new GameObject(viewType.Name);
            gameObject.SetActive(false);
            gameObject.AddComponent(viewType);
            _container.InjectGameObject(gameObject);

            manager = (AbstractWindowManager)_container.Instantiate(type, gameObject.GetComponent(viewType));
            _managers[type] = manager;
            return manager;
        }

        private void Open(AbstractWindowManager manager, Action open)
        {
            var index = _stack.FindIndex(e => e.Manager == manager);
            if (index >= 0)
            {
                _stack[index].Unlisten();
                _stack.RemoveAt(index);
            }

            if (manager is IRootWindow)
            {
                while (_stack.Count > 0) CloseTop();
            }
            else if (_stack.Count > 0)
            {
                var below = _stack[_stack.Count - 1];
                below.Unlisten();
                if (!(manager is IPopUp) && !below.Hidden)
                {
                    below.Hidden = true;
                    below.Manager.Hide(below.Manager.Detach);
                }
            }

            _stack.Add(new Entry { Manager = manager, Listening = true });
            manager.Attach(_hud != null ? _hud.transform : null);
            if (open != null) open();
            manager.Show();
        }

        private void Back()
        {
            if (_stack.Count == 0 || _stack[_stack.Count - 1].Manager is IRootWindow) return;
            CloseTop();
            Uncover();
        }

        private void BackFull()
        {
            if (_stack.Count == 0) return;
            while (_stack.Count > 0 && !(_stack[_stack.Count - 1].Manager is IRootWindow)) CloseTop();
            Uncover();
        }

        private void CloseTop()
        {
            var top = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            top.Unlisten();
            if (top.Hidden) return;
            top.Manager.Hide(top.Manager.Detach);
        }

        private void Uncover()
        {
            if (_stack.Count == 0) return;
            var top = _stack[_stack.Count - 1];
            if (top.Listening) return;
            top.Listening = true;
            if (top.Hidden)
            {
                top.Hidden = false;
                top.Manager.Show();
            }
            else
            {
                top.Manager.Listen();
            }
        }
    }
}

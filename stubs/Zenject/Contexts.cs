// Stand-in for Zenject's ProjectContext and SceneContext with their kernels (Zenject is not served on NuGet).
// A context runs its installers, resolves the NonLazy bindings, calls IInitializable.Initialize, ticks ITickable
// in Update (ILateTickable in LateUpdate, IFixedTickable in FixedUpdate) and disposes IDisposable when destroyed.
// Stand-in only: ProjectContext.Register and SceneContext.Register say which installers make the project and each
// scene; SceneManager.LoadScene builds the scene's context through the SceneManager.SceneLoading hook.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IFixedTickable> _fixedTickables = new List<IFixedTickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();

        public DiContainer Container { get; private set; }

        internal void Run(DiContainer container, IEnumerable<IInstaller> installers)
        {
            Container = container;
            foreach (var installer in installers ?? Enumerable.Empty<IInstaller>())
            {
                container.Inject(installer);
                installer.InstallBindings();
            }

            container.ResolveNonLazy();
            var initializables = Local<IInitializable>();
            _tickables = Local<ITickable>();
            _lateTickables = Local<ILateTickable>();
            _fixedTickables = Local<IFixedTickable>();
            _disposables = Local<IDisposable>();
            foreach (var initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        private List<T> Local<T>()
        {
            return Container.ResolveAll(typeof(T), null, true).Distinct().Cast<T>().ToList();
        }

        private void Update()
        {
            foreach (var tickable in _tickables)
            {
                tickable.Tick();
            }
        }

        private void LateUpdate()
        {
            foreach (var tickable in _lateTickables)
            {
                tickable.LateTick();
            }
        }

        private void FixedUpdate()
        {
            foreach (var tickable in _fixedTickables)
            {
                tickable.FixedTick();
            }
        }

        private void OnDestroy()
        {
            var disposables = _disposables;
            _disposables = new List<IDisposable>();
            for (var i = disposables.Count - 1; i >= 0; i--)
            {
                disposables[i].Dispose();
            }
        }
    }

    public class ProjectContext : Context
    {
        private static ProjectContext _instance;
        private static Func<IEnumerable<IInstaller>> _installers;

        /// Made on first use (again after Engine.Reset destroyed it), kept across scene loads.
        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("ProjectContext");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<ProjectContext>();
                    var container = new DiContainer { DefaultParent = go.transform };
                    _instance.Run(container, _installers?.Invoke());
                }

                return _instance;
            }
        }

        /// Stand-in only: the installers of the project context, run when it is made.
        public static void Register(Func<IEnumerable<IInstaller>> installers)
        {
            _installers = installers;
        }
    }

    public class SceneContext : Context
    {
        private static readonly Dictionary<string, Func<IEnumerable<IInstaller>>> _scenes =
            new Dictionary<string, Func<IEnumerable<IInstaller>>>();

        /// Stand-in only: the installers that make the scene; from now on loading a scene builds its context.
        public static void Register(string sceneName, Func<IEnumerable<IInstaller>> installers)
        {
            _scenes[sceneName] = installers;
            SceneManager.SceneLoading = Build;
        }

        /// Builds the scene's context (child of the project context) from its registered installers.
        private static void Build(string sceneName)
        {
            var parent = ProjectContext.Instance.Container;
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            _scenes.TryGetValue(sceneName, out var installers);
            context.Run(new DiContainer(parent), installers?.Invoke());
        }
    }
}

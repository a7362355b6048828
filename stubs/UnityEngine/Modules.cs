// Stand-in for the Unity engine's smaller modules (Unity is not rebuilt): scene loading (SceneManager destroys
// the scene's objects and calls the SceneLoading hook that the Zenject stand-in sets), the audio mixer (keeps
// its parameters), the navigation agent (keeps what is set), and the profiler (measures nothing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        /// <summary>
        /// isLoaded is fixed at true in this stub, even for a default Scene, unlike Unity, which
        /// reports whether that scene is actually loaded.
        /// </summary>
        public bool isLoaded => true;
        public bool IsValid() { return name != null; }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.SceneObjects().Where(g => g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly string[] _buildScenes = { "Splash", "Game", "Map", "GameOver" };
        private static Scene _active = new Scene("Game", 1);
        private static string _pending;
        private static AsyncOperation _pendingOperation;

        /// <summary>Stand-in-only hook (not Unity API): called with the scene name after the old scene's
        /// objects are destroyed, to build the new scene.</summary>
        public static Action<string> SceneLoading;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => _buildScenes.Length;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        // The load happens at the start of the next Engine.Step, as Unity loads a scene on the next frame.
        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(_buildScenes[sceneBuildIndex]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(_buildScenes[sceneBuildIndex]);
        }

        internal static void ResetScenes()
        {
            _pending = null;
            _pendingOperation = null;
            _active = new Scene("Game", 1);
        }

        internal static void LoadPendingScene()
        {
            if (_pending == null) return;
            var name = _pending;
            var operation = _pendingOperation;
            _pending = null;
            _pendingOperation = null;
            foreach (var go in Engine.SceneObjects())
            {
                if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad) Object.Destroy(go);
            }

            _active = new Scene(name, Array.IndexOf(_buildScenes, name));
            SceneLoading?.Invoke(name);
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
            operation?.Complete();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>
        /// Any parameter name is stored and true is returned in this stub, unlike Unity, which
        /// returns false for a parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// The agent never moves in this stub: it is always on a mesh, never has a path, and
        /// remainingDistance is the straight-line gap to the destination, unlike Unity's
        /// path-following agent.
        /// </summary>
        public bool isOnNavMesh => true;
        public bool hasPath => false;
        public Vector3 velocity { get; set; }
        public float remainingDistance => Vector3.Distance(transform.position, _destination);

        public Vector3 destination
        {
            get => _destination;
            set => _destination = value;
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        public void ResetPath()
        {
            _destination = transform.position;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Samples record nothing in this stub, unlike Unity's Profiler, and ProfilerMarker below
        /// is just as empty.
        /// </summary>
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        public ProfilerMarker(string name)
        {
        }

        public void Begin() { }
        public void End() { }
    }
}

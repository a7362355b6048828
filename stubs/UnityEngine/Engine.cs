// Stand-in-only runtime of the Unity engine stand-in (not Unity API): plays the engine's player loop for the
// host and tests. Reset, Step (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate), Send (messages
// such as OnApplicationPause) and Behaviours; plus the object bookkeeping behind GameObject, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
        }

        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> _delayedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Live behaviours in the scene, in creation order.</summary>
        public static IEnumerable<MonoBehaviour> Behaviours => _behaviours.Where(b => !b._destroyed).ToArray();

        /// <summary>Destroys every object, clears the PlayerPrefs cache, resets the clock, Random and the loaded assets.</summary>
        public static void Reset()
        {
            SceneManagement.SceneManager.ResetScenes();
            foreach (var go in _gameObjects.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null)
                {
                    Destroy(go);
                }
            }

            _gameObjects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _delayedDestroys.Clear();
            PlayerPrefs.Reload();
            Time.Reset();
            Random.Reset();
            Resources.ClearCache();
        }

        /// <summary>One frame of dt seconds of game time.</summary>
        public static void Step(float dt)
        {
            SceneManagement.SceneManager.LoadPendingScene();
            Time.Advance(dt);
            var list = _behaviours.ToArray();
            foreach (var b in list)
            {
                if (!b._started && b.isActiveAndEnabled)
                {
                    b._started = true;
                    CallMessage(b, "Start");
                }
            }

            // FixedUpdate runs exactly once per Step whatever dt is, unlike Unity, which runs it
            // zero or more times per frame by fixedDeltaTime.
            foreach (var b in list)
            {
                if (b._started && b.isActiveAndEnabled) CallMessage(b, "FixedUpdate");
            }

            foreach (var b in list)
            {
                if (b._started && b.isActiveAndEnabled) CallMessage(b, "Update");
            }

            RunInvokes();
            RunCoroutines();
            RunDelayedDestroys();
            foreach (var b in list)
            {
                if (b._started && b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
            }
        }

        /// <summary>Calls the method named message (any access level) on every live behaviour that declares it.</summary>
        public static void Send(string message, params object[] args)
        {
            args = args ?? new object[0];
            foreach (var b in _behaviours.ToArray())
            {
                if (b._destroyed) continue;
                var method = FindMethod(b.GetType(), message, args.Length);
                if (method != null) Call(b, method, args);
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go._isAsset) _gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _gameObjects.Where(g => !g._destroyed).ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return SceneObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components.Where(c => !c._destroyed && type.IsInstanceOfType(c)))
                .Cast<Object>().ToArray();
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                if (found != null) break;
            }

            _methods[key] = found;
            return found;
        }

        internal static void CallMessage(object target, string name)
        {
            var method = FindMethod(target.GetType(), name, 0);
            if (method != null) Call(target, method, null);
        }

        private static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, Type type, bool fill, bool awake)
        {
            if (fill)
            {
                foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (var t in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    {
                        if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
                    }
                }
            }

            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            if (c is MonoBehaviour mb && !go._isAsset) _behaviours.Add(mb);
            if (fill) Serializer.FillDefaults(c, go);
            if (awake && go.activeInHierarchy && !go._isAsset && !c._destroyed) AwakeAndEnable(c);
            return c;
        }

        private static void AwakeAndEnable(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b._awoken)
            {
                b._awoken = true;
                if (b is MonoBehaviour) CallMessage(b, "Awake");
            }

            if (b._enabled && !b._enableSent && !b._destroyed && b.gameObject.activeInHierarchy)
            {
                b._enableSent = true;
                if (b is MonoBehaviour) CallMessage(b, "OnEnable");
            }
        }

        private static void Disable(Component c)
        {
            if (!(c is Behaviour b) || !b._enableSent) return;
            b._enableSent = false;
            if (b is MonoBehaviour mb)
            {
                CallMessage(mb, "OnDisable");
                StopAllCoroutines(mb);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (go._isAsset || go._destroyed) return;
            var now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (!c._destroyed && go.activeInHierarchy) AwakeAndEnable(c);
            }

            foreach (var child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf) Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                Disable(c);
            }

            foreach (var child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b._gameObject == null || b._gameObject._isAsset || !b._gameObject.activeInHierarchy) return;
            if (b._enabled)
            {
                AwakeAndEnable(b);
            }
            else
            {
                Disable(b);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, so code after the call already sees the
            // object destroyed, unlike Unity, which delays it until after the current Update loop.
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    go.transform._parent?._children.Remove(go.transform);
                    go.transform._parent = null;
                    break;
                // Destroying a Transform is silently ignored here, unlike Unity, which logs an
                // error and keeps it.
                case Transform _:
                    break;
                case Component c:
                    Disable(c);
                    DestroyComponent(c);
                    c._gameObject?._components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (t <= 0f)
            {
                Destroy(obj);
            }
            else
            {
                _delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                DestroyComponent(c);
            }

            foreach (var child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }

            go._destroyed = true;
            _gameObjects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb._awoken) CallMessage(mb, "OnDestroy");
                _behaviours.Remove(mb);
            }

            c._destroyed = true;
        }

        private static void RunDelayedDestroys()
        {
            foreach (var entry in _delayedDestroys.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    _delayedDestroys.Remove(entry);
                    Destroy(entry.Key);
                }
            }
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = original is ScriptableObject
                    ? ScriptableObject.CreateInstance(original.GetType(), false)
                    : (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.SendCreated();
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(sourceGo, map);
            root._activeSelf = false;
            root.name = sourceGo.name + "(Clone)";
            if (parent != null)
            {
                root.transform._parent = parent;
                parent._children.Add(root.transform);
            }

            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation ?? Quaternion.identity;
            }
            else if (worldPositionStays)
            {
                root.transform.position = sourceGo.transform.position;
                root.transform.rotation = sourceGo.transform.rotation;
            }

            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }

            foreach (var pair in map.ToArray())
            {
                if (pair.Value is Component c && !(c is Transform)) Serializer.FillDefaults(c, c.gameObject);
            }

            root._activeSelf = sourceGo._activeSelf;
            HierarchyActiveChanged(root, false);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            go._activeSelf = source._activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            var sourceRect = (RectTransform)source.transform;
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = sourceRect.sizeDelta;
            rect.anchoredPosition = sourceRect.anchoredPosition;
            rect.anchorMin = sourceRect.anchorMin;
            rect.anchorMax = sourceRect.anchorMax;
            rect.pivot = sourceRect.pivot;
            foreach (var c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = AddComponent(go, c.GetType(), false, false);
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                map[c] = copy;
            }

            foreach (var child in source.transform._children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform._parent = go.transform;
                go.transform._children.Add(childCopy.transform);
            }

            return go;
        }

        private static readonly HashSet<Type> _baseTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform)
        };

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && !_baseTypes.Contains(t); t = t.BaseType)
            {
                var engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !Serializer.IsSerialized(f)) continue;
                    var value = f.GetValue(source);
                    // A cloned UnityEvent starts empty here, unlike Unity, which copies its
                    // persistent listeners to the clone.
                    if (value is Events.UnityEventBase)
                    {
                        value = Activator.CreateInstance(value.GetType());
                    }

                    f.SetValue(target, Remap(value, map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array when typeof(Object).IsAssignableFrom(array.GetType().GetElementType()) || Plain(array.GetType().GetElementType()):
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)
                    && (typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]) || Plain(value.GetType().GetGenericArguments()[0])):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(Remap(item, map));
                    return listCopy;
                case object plain when Plain(plain.GetType()):
                    // As Unity, the clone gets its own copy of the serialized plain objects, with their references remapped.
                    var plainCopy = plain.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(plain.GetType(), true)
                        : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(plain.GetType());
                    foreach (var f in Serializer.SerializedFields(plain.GetType())) f.SetValue(plainCopy, Remap(f.GetValue(plain), map));
                    return plainCopy;
                default:
                    return value;
            }
        }

        private static bool Plain(Type type)
        {
            return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }

            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null) return;
            Finish(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _coroutines.Where(c => c._owner == owner && c._root == routine).ToArray())
            {
                Finish(co);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.Where(c => ReferenceEquals(c._owner, owner)).ToArray())
            {
                Finish(co);
            }
        }

        private static void Finish(Coroutine co)
        {
            co._done = true;
            _coroutines.Remove(co);
        }

        private static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed)
                {
                    Finish(co);
                    continue;
                }

                if (!co._owner.gameObject.activeInHierarchy) continue;
                if (co._ready != null && !co._ready()) continue;
                co._ready = null;
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    Finish(co);
                    return;
                }

                var top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }

                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }

                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        var due = Time.time + wait.m_Seconds;
                        co._ready = () => Time.time >= due;
                        return;
                    case Coroutine other:
                        co._ready = () => other._done;
                        return;
                    case AsyncOperation operation:
                        co._ready = () => operation.isDone;
                        return;
                    case IEnumerator nested:
                        co._stack.Push(nested);
                        continue;
                    default:
                        // WaitForEndOfFrame and WaitForFixedUpdate also land here and just wait
                        // for the next frame, unlike Unity, which resumes them at the end of the
                        // frame or after the physics step.
                        var frame = Time.frameCount;
                        co._ready = () => Time.frameCount > frame;
                        return;
                }
            }
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, time), Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Any(e => ReferenceEquals(e.Owner, owner) && e.Method == method);
        }

        private static void RunInvokes()
        {
            foreach (var entry in _invokes.OrderBy(e => e.Due).ToArray())
            {
                if (!_invokes.Contains(entry) || entry.Due > Time.time) continue;
                if (entry.Owner._destroyed)
                {
                    _invokes.Remove(entry);
                    continue;
                }

                if (entry.Rate > 0f)
                {
                    entry.Due += entry.Rate;
                }
                else
                {
                    _invokes.Remove(entry);
                }

                var method = FindMethod(entry.Owner.GetType(), entry.Method, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
                    continue;
                }

                Call(entry.Owner, method, null);
            }
        }
    }
}

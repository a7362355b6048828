// Stand-in for UnityEngine.Resources and Unity's serializer (Unity is not rebuilt): assets are JSON files in
// Resources/ next to the running assembly, read with Newtonsoft.Json into public and [SerializeField] fields;
// new components get blank objects in their null serialized fields, as a prefab's wiring would give them,
// and their arrays of them the length (and their objects the other components, parent and active state, or
// that they are prefab assets) that Resources/Prefabs/<View>.json gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Load caches each result under the requested type name plus path, so one file asked for as
    /// two types is read twice. Serializer.Read hands the JSON to Newtonsoft.Json with a resolver
    /// that keeps the fields Unity would serialize and converters for Unity objects and LayerMask.
    /// The thread-static _owner names the GameObject whose JSON is being read; Read clears it and
    /// restores it afterwards, so an asset loaded while another is being read is not made its
    /// child. FillDefaults places blank objects only after every field is set, so a "$parent" can
    /// name any of them.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache()
        {
            _cache.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            // Asked for as Object, the file is read as a ScriptableObject unless its JSON gives a
            // "$type", while Unity's Load(path) returns the asset as whatever kind it is.
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            if (_cache.TryGetValue(key, out var cached) && cached) return cached;
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            var result = Serializer.Read(File.ReadAllText(file), systemTypeInstance, Path.GetFileName(path));
            if (result != null && !systemTypeInstance.IsInstanceOfType(result)) return null;
            _cache[key] = result;
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new Object[0];
            var prefix = string.IsNullOrEmpty(path) ? string.Empty : path.TrimEnd('/') + "/";
            return Directory.GetFiles(folder, "*.json")
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(prefix + Path.GetFileNameWithoutExtension(f), systemTypeInstance))
                .Where(o => o != null)
                .ToArray();
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the asset from memory; the object
        /// also stays in the load cache.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    internal static class Serializer
    {
        /// <summary>
        /// Filling defaults stops below this nesting depth, while Unity's own serializer allows 10
        /// levels.
        /// </summary>
        private const int MaxDepth = 4;

        [ThreadStatic] private static int _depth;

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new UnityObjectConverter(), new LayerMaskConverter() }
        };

        private static readonly HashSet<Type> _engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object)
        };

        /// <summary>
        /// Only the field's modifiers and attributes decide here; Unity also skips fields whose
        /// type it cannot serialize, such as a Dictionary, which this check lets through.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !_engineBases.Contains(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        internal static Object Read(string json, Type type, string name)
        {
            var serializer = JsonSerializer.Create(_settings);
            var owner = _owner;
            _owner = null;
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                try
                {
                    var result = (Object)serializer.Deserialize(reader, type == typeof(Object) ? typeof(ScriptableObject) : type);
                    if (result != null && string.IsNullOrEmpty(result._name)) result.name = name;
                    if (result is ScriptableObject so) so.name = name;
                    return result;
                }
                finally
                {
                    _owner = owner;
                }
            }
        }

        // The prefab object whose JSON is being read: Unity objects written inside it are its children.
        [ThreadStatic] private static GameObject _owner;

        /// <summary>Unity's defaults for a new object: empty strings, arrays and lists, new plain serializable
        /// objects, and (for components, given owner) blank Unity objects as children of the owner.</summary>
        internal static void FillDefaults(object target, GameObject owner)
        {
            if (_depth > MaxDepth) return;
            _depth++;
            var filled = new List<FieldInfo>();
            try
            {
                foreach (var f in SerializedFields(target.GetType()))
                {
                    // Fields with an attribute whose type name begins with Inject are left null
                    // here; Unity's serializer has no such rule and fills them like any other
                    // field.
                    if (f.GetCustomAttributes(true).Any(a => a.GetType().Name.StartsWith("Inject"))) continue;
                    var value = f.GetValue(target);
                    if (value is Object o ? !ReferenceEquals(o, null) : value != null)
                    {
                        if (IsPlainSerializable(f.FieldType) && !(value is Object) && !f.FieldType.IsValueType) FillDefaults(value, owner);
                        continue;
                    }

                    var blank = Blank(f, owner);
                    if (blank == null) continue;
                    f.SetValue(target, blank);
                    filled.Add(f);
                }

                foreach (var f in filled) PlacePrefabObject(target, f);
            }
            finally
            {
                _depth--;
            }
        }

        private static object Blank(FieldInfo field, GameObject owner)
        {
            var type = field.FieldType;
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray)
            {
                var length = owner == null || !typeof(Object).IsAssignableFrom(type.GetElementType()) ? 0 : PrefabLength(field);
                var array = Array.CreateInstance(type.GetElementType(), length);
                for (var i = 0; i < length; i++) array.SetValue(BlankObject(type.GetElementType(), field.Name + i, owner), i);
                return array;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var asset = PrefabEntry(field) is JObject place && place["$asset"] != null && (bool)place["$asset"];
                var blank = owner == null ? null : BlankObject(type, field.Name, owner, asset);
                if (blank is Component component) AddPrefabComponents(field, component.gameObject);
                return blank;
            }

            if (IsPlainSerializable(type))
            {
                var instance = Activator.CreateInstance(type, true);
                FillDefaults(instance, owner);
                return instance;
            }

            return null;
        }

        /// <summary>The prefab's length of a view's array of Unity objects: Resources/Prefabs/&lt;View&gt;.json holds
        /// {"field": length}; 0 when not given.</summary>
        private static int PrefabLength(FieldInfo field)
        {
            var length = PrefabEntry(field);
            return length == null ? 0 : (int)length;
        }

        // The prefab data of each view, read once: Resources/Prefabs/<View>.json, or null when there is none.
        private static readonly Dictionary<string, JObject> _prefabs = new Dictionary<string, JObject>();

        /// <summary>What Resources/Prefabs/&lt;View&gt;.json says of a view's field, or null.</summary>
        private static JToken PrefabEntry(FieldInfo field)
        {
            var view = field.DeclaringType.Name;
            if (!_prefabs.TryGetValue(view, out var prefab))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", "Prefabs", view + ".json");
                prefab = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
                _prefabs[view] = prefab;
            }

            return prefab?[field.Name];
        }

        /// <summary>The prefab's other components on a view's blank object: Resources/Prefabs/&lt;View&gt;.json holds
        /// {"field": ["Animator"]}.</summary>
        private static void AddPrefabComponents(FieldInfo field, GameObject gameObject)
        {
            if (!(PrefabEntry(field) is JArray names)) return;
            foreach (var name in names)
            {
                gameObject.AddComponent(Type.GetType("UnityEngine." + name, true));
            }
        }

        /// <summary>Where the prefab puts a view's blank object: Resources/Prefabs/&lt;View&gt;.json holds
        /// {"field": {"$parent": "otherField", "$active": false}}.</summary>
        private static void PlacePrefabObject(object target, FieldInfo field)
        {
            if (!(PrefabEntry(field) is JObject place)) return;
            var go = GameObjectOf(field.GetValue(target));
            if (go == null) return;
            if (place["$parent"] != null)
            {
                var parent = SerializedFields(target.GetType()).First(f => f.Name == (string)place["$parent"]).GetValue(target);
                go.transform.SetParent(GameObjectOf(parent).transform, false);
            }

            if (place["$active"] != null) go.SetActive((bool)place["$active"]);
        }

        private static GameObject GameObjectOf(object value)
        {
            return value as GameObject ?? (value as Component)?.gameObject;
        }

        private static bool IsPlainSerializable(Type type)
        {
            if (!type.IsClass || type.IsAbstract || type.IsArray || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return false;
            if (typeof(Delegate).IsAssignableFrom(type) || type.ContainsGenericParameters) return false;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return false;
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return false;
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // A prefab asset ({"field": {"$asset": true}}, e.g. a view's cell template) is no child of the view.
        private static Object BlankObject(Type type, string name, GameObject owner, bool asset = false)
        {
            if (type.IsAbstract || type == typeof(Object) || type == typeof(Component)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var child = new GameObject(name, asset || owner._isAsset);
                if (!asset)
                {
                    child.transform._parent = owner.transform;
                    owner.transform._children.Add(child.transform);
                }
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                return child.AddComponent(type);
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType) || objectType.IsDefined(typeof(SerializableAttribute), false) && objectType.IsValueType
                    && objectType.Namespace == "UnityEngine")
                {
                    return SerializedFields(objectType).Cast<MemberInfo>().ToList();
                }

                var members = base.GetSerializableMembers(objectType);
                foreach (var f in SerializedFields(objectType))
                {
                    if (!members.Contains(f)) members.Add(f);
                }

                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo)
                {
                    property.Readable = true;
                    property.Writable = true;
                }

                return property;
            }
        }

        // A LayerMask in JSON is the list of its layers' names.
        private class LayerMaskConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(LayerMask);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Unity stores a LayerMask as its bit value; here the JSON gives layer names,
                // which LayerMask.GetMask turns into bits.
                return (LayerMask)LayerMask.GetMask(JArray.Load(reader).Select(n => (string)n).ToArray());
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        // Unity-object values in JSON: a string is the asset of that name in Resources/ (a blank one if there is
        // none); an object fills a new asset of the field's type or of the type named by its "$type" (full or short
        // name). As in a prefab, an object written inside another is its child; "$components" adds more components
        // to its GameObject, "$children" more children, "$position" [x, y, z] sets its local position, "$active" its
        // active state, "$tag" and "$layer" (by name) its tag and layer. A GameObject
        // or Transform field takes the GameObject or Transform of the component written there.
        private class UnityObjectConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String)
                {
                    // Only ScriptableObject types are looked up by name in Resources/; a string
                    // for any other Unity type gives a new blank asset with that name, where Unity
                    // would reference the real asset.
                    var loaded = typeof(ScriptableObject).IsAssignableFrom(objectType) ? Resources.Load((string)reader.Value, objectType) : null;
                    return loaded != null ? loaded : Asset(objectType, (string)reader.Value);
                }

                var json = JObject.Load(reader);
                var type = objectType == typeof(Transform) ? typeof(GameObject) : objectType;
                if (json.TryGetValue("$type", out var typeName))
                {
                    type = FindType((string)typeName) ?? objectType;
                    json.Remove("$type");
                }

                var name = (string)json["name"];
                var asset = Asset(type, name ?? type.Name);
                var go = asset as GameObject ?? (asset as Component)?.gameObject;
                if (go != null && _owner != null && go.transform._parent == null)
                {
                    go.transform._parent = _owner.transform;
                    _owner.transform._children.Add(go.transform);
                }

                var owner = _owner;
                _owner = go ?? owner;
                try
                {
                    if (!(asset is GameObject)) Populate(serializer, json, asset);
                    foreach (var extra in Take(json, "$components"))
                    {
                        Populate(serializer, extra, go.AddComponent(FindType((string)extra["$type"])));
                    }

                    foreach (var child in Take(json, "$children"))
                    {
                        child.ToObject<GameObject>(serializer);
                    }

                    var position = json["$position"];
                    if (position != null) go.transform.localPosition = new Vector3((float)position[0], (float)position[1], (float)position[2]);
                    if (json["$active"] != null) go._activeSelf = (bool)json["$active"];
                    if (json["$tag"] != null) go.tag = (string)json["$tag"];
                    if (json["$layer"] != null) go.layer = LayerMask.NameToLayer((string)json["$layer"]);
                }
                finally
                {
                    _owner = owner;
                }

                if (asset is ScriptableObject so) so.SendCreated();
                if (objectType == typeof(GameObject)) return go;
                return typeof(Transform).IsAssignableFrom(objectType) ? go.transform : asset;
            }

            private static IEnumerable<JObject> Take(JObject json, string key)
            {
                var list = json[key] as JArray;
                json.Remove(key);
                return list == null ? Enumerable.Empty<JObject>() : list.Cast<JObject>();
            }

            private static void Populate(JsonSerializer serializer, JObject json, object target)
            {
                var fields = new JObject(json.Properties().Where(p => !p.Name.StartsWith("$")));
                using (var sub = fields.CreateReader())
                {
                    serializer.Populate(sub, target);
                }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            private static Object Asset(Type type, string name)
            {
                if (type.IsAbstract || type == typeof(Object)) return null;
                if (type == typeof(GameObject)) return new GameObject(name, true);
                if (typeof(Component).IsAssignableFrom(type))
                {
                    var go = new GameObject(name, true);
                    return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                }

                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    var so = ScriptableObject.CreateInstance(type, false);
                    so.name = name;
                    return so;
                }

                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = name;
                return blank;
            }

            private static Type FindType(string name)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }

                    var found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                    if (found != null) return found;
                }

                return null;
            }
        }
    }
}

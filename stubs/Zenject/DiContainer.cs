// Stand-in for Zenject's DiContainer and binding syntax (Zenject is not served on NuGet): a small working container
// with parent containers, constructor/field/property/method injection ([Inject] with Id and Optional), scopes,
// NonLazy and the instantiate/inject calls for plain classes, components and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType)
        {
            Container = container;
            MemberType = memberType;
        }

        public DiContainer Container { get; }

        public Type MemberType { get; }
    }

    internal enum BindScope
    {
        Transient,
        Single,
        Cached
    }

    internal enum BindSource
    {
        New,
        Instance,
        Method,
        NewGameObject,
        NewPrefab
    }

    internal class Binding
    {
        public DiContainer Owner;
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public object Id;
        public BindScope Scope = BindScope.Transient;
        public BindSource Source = BindSource.New;
        public object Instance;
        public Func<InjectContext, object> Method;
        public Object Prefab;
        public object[] Arguments = new object[0];
        public bool NonLazy;
        private bool _hasCached;
        private object _cached;

        public object Provide(Type requested)
        {
            switch (Source)
            {
                case BindSource.Instance:
                    return Instance;
                case BindSource.Method:
                    if (Scope == BindScope.Transient) return Method(new InjectContext(Owner, requested));
                    if (!_hasCached)
                    {
                        _cached = Method(new InjectContext(Owner, requested));
                        _hasCached = true;
                    }

                    return _cached;
            }

            // AsSingle shares one instance per concrete type (and id) in the owning container, whatever the
            // contract; a binding with its own arguments keeps its own instance.
            if (Scope == BindScope.Single && Arguments.Length == 0)
            {
                var key = Tuple.Create(Concrete, Id);
                if (Owner.Singletons.TryGetValue(key, out var single)) return single;
                return Create(o => Owner.Singletons[key] = o);
            }

            if (Scope != BindScope.Transient)
            {
                if (_hasCached) return _cached;
                return Create(o =>
                {
                    _cached = o;
                    _hasCached = true;
                });
            }

            return Create(null);
        }

        private object Create(Action<object> created)
        {
            switch (Source)
            {
                case BindSource.NewGameObject:
                {
                    var go = new GameObject(Concrete.Name);
                    if (Owner.DefaultParent != null) go.transform.SetParent(Owner.DefaultParent, false);
                    go.SetActive(false);
                    var component = go.AddComponent(Concrete);
                    created?.Invoke(component);
                    Owner.InjectExplicit(component, Arguments);
                    go.SetActive(true);
                    return component;
                }
                case BindSource.NewPrefab:
                {
                    var go = Owner.InstantiatePrefab(Prefab, Owner.DefaultParent);
                    // When the clone holds no component of the concrete type, this stub gives
                    // null, whereas Zenject throws.
                    object component = Concrete == typeof(GameObject)
                        ? go
                        : go.GetComponentsInChildren<Component>(true).FirstOrDefault(c => Concrete.IsInstanceOfType(c));
                    created?.Invoke(component);
                    return component;
                }
                default:
                    return Owner.InstantiateInternal(Concrete, Arguments, created);
            }
        }
    }

    public class ConcreteBinder<TContract>
    {
        private readonly Binding _binding;

        internal ConcreteBinder(Binding binding)
        {
            _binding = binding;
        }

        public ConcreteBinder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            return To(typeof(TConcrete));
        }

        public ConcreteBinder<TContract> To(Type concrete)
        {
            _binding.Concrete = concrete;
            return this;
        }

        public ConcreteBinder<TContract> FromNew()
        {
            _binding.Source = BindSource.New;
            return this;
        }

        public ConcreteBinder<TContract> FromInstance(TContract instance)
        {
            _binding.Source = BindSource.Instance;
            _binding.Instance = instance;
            return this;
        }

        public ConcreteBinder<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            _binding.Source = BindSource.Method;
            _binding.Method = ctx => method(ctx);
            return this;
        }

        public ConcreteBinder<TContract> FromNewComponentOnNewGameObject()
        {
            _binding.Source = BindSource.NewGameObject;
            return this;
        }

        public ConcreteBinder<TContract> FromComponentInNewPrefab(Object prefab)
        {
            _binding.Source = BindSource.NewPrefab;
            _binding.Prefab = prefab;
            return this;
        }

        public ConcreteBinder<TContract> AsSingle()
        {
            _binding.Scope = BindScope.Single;
            return this;
        }

        public ConcreteBinder<TContract> AsCached()
        {
            _binding.Scope = BindScope.Cached;
            return this;
        }

        public ConcreteBinder<TContract> AsTransient()
        {
            _binding.Scope = BindScope.Transient;
            return this;
        }

        public ConcreteBinder<TContract> WithId(object id)
        {
            _binding.Id = id;
            return this;
        }

        public ConcreteBinder<TContract> WithArguments(params object[] args)
        {
            _binding.Arguments = args;
            return this;
        }

        public ConcreteBinder<TContract> NonLazy()
        {
            _binding.NonLazy = true;
            return this;
        }
    }

    public class DiContainer
    {
        [ThreadStatic] private static List<Type> _building;

        private readonly DiContainer _parent;
        private readonly List<Binding> _bindings = new List<Binding>();
        internal readonly Dictionary<Tuple<Type, object>, object> Singletons = new Dictionary<Tuple<Type, object>, object>();
        internal Transform DefaultParent;

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parent)
        {
            _parent = parent;
        }

        private static List<Type> Building => _building ?? (_building = new List<Type>());

        #region Binding

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            return new ConcreteBinder<TContract>(AddBinding(typeof(TContract), new[] { typeof(TContract) }));
        }

        public ConcreteBinder<object> Bind(Type contract)
        {
            return new ConcreteBinder<object>(AddBinding(contract, new[] { contract }));
        }

        public ConcreteBinder<T> BindInterfacesAndSelfTo<T>()
        {
            return new ConcreteBinder<T>(AddBinding(typeof(T), typeof(T).GetInterfaces().Append(typeof(T))));
        }

        public ConcreteBinder<T> BindInterfacesTo<T>()
        {
            return new ConcreteBinder<T>(AddBinding(typeof(T), typeof(T).GetInterfaces()));
        }

        public ConcreteBinder<T> BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        public ConcreteBinder<T> DeclareSignal<T>()
        {
            // This stub binds T as a single instance, unlike Zenject, which declares the signal to
            // its SignalBus and does not make T resolvable.
            return Bind<T>().AsSingle();
        }

        private Binding AddBinding(Type concrete, IEnumerable<Type> contracts)
        {
            var binding = new Binding { Owner = this, Concrete = concrete };
            binding.Contracts.AddRange(contracts);
            _bindings.Add(binding);
            return binding;
        }

        internal void ResolveNonLazy()
        {
            foreach (var binding in _bindings.Where(b => b.NonLazy).ToList())
            {
                binding.Provide(binding.Concrete);
            }
        }

        #endregion

        #region Resolving

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null, false);
        }

        public T ResolveId<T>(object id)
        {
            return (T)Resolve(typeof(T), id, false);
        }

        public T TryResolve<T>() where T : class
        {
            return (T)Resolve(typeof(T), null, true);
        }

        public List<T> ResolveAll<T>()
        {
            return ResolveAll(typeof(T), null, false).Cast<T>().ToList();
        }

        internal List<object> ResolveAll(Type type, object id, bool localOnly)
        {
            var result = new List<object>();
            for (var c = this; c != null; c = localOnly ? null : c._parent)
            {
                result.AddRange(c.Matches(type, id).Select(b => b.Provide(type)));
            }

            return result;
        }

        private IEnumerable<Binding> Matches(Type type, object id)
        {
            return _bindings.Where(b => Equals(b.Id, id) && b.Contracts.Contains(type)).ToList();
        }

        private object Resolve(Type type, object id, bool optional)
        {
            for (var c = this; c != null; c = c._parent)
            {
                var matches = c.Matches(type, id).ToList();
                if (matches.Count > 1)
                {
                    throw new ZenjectException("Found multiple matches when only one was expected for type '"
                        + Describe(type, id) + "'" + AskedBy());
                }

                if (matches.Count == 1) return matches[0].Provide(type);
            }

            if (type == typeof(DiContainer) && id == null) return this;
            if (id == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in ResolveAll(type.GetGenericArguments()[0], null, false)) list.Add(item);
                return list;
            }

            if (optional) return null;
            throw new ZenjectException("Unable to resolve '" + Describe(type, id) + "'" + AskedBy());
        }

        private static string Describe(Type type, object id)
        {
            return id == null ? Name(type) : Name(type) + "' with ID '" + id;
        }

        private static string AskedBy()
        {
            var building = Building;
            if (building.Count == 0) return ".";
            return " while building object with type '" + Name(building[building.Count - 1]) + "'. Object graph:\n"
                + string.Join("\n", building.Select(Name));
        }

        private static string Name(Type type)
        {
            var name = type.IsNested ? Name(type.DeclaringType) + "." + type.Name : type.Name;
            if (!type.IsGenericType) return name;
            var tick = name.IndexOf('`');
            if (tick >= 0) name = name.Substring(0, tick);
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(Name)) + ">";
        }

        #endregion

        #region Instantiating and injecting

        public T Instantiate<T>(params object[] extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type type, params object[] extraArgs)
        {
            return InstantiateInternal(type, extraArgs, null);
        }

        internal object InstantiateInternal(Type type, object[] extraArgs, Action<object> created)
        {
            if (type.IsAbstract || type.IsInterface || typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("Unable to instantiate type '" + Name(type) + "'" + AskedBy());
            }

            if (Building.Contains(type))
            {
                Building.Add(type);
                var graph = string.Join(" -> ", Building.Select(Name));
                Building.RemoveAt(Building.Count - 1);
                throw new ZenjectException("Found circular dependency when creating type '" + Name(type) + "'. Object graph: " + graph);
            }

            var extras = (extraArgs ?? new object[0]).ToList();
            Building.Add(type);
            try
            {
                var constructor = PickConstructor(type);
                var parameters = constructor.GetParameters();
                var args = new object[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                {
                    var p = parameters[i];
                    var attribute = p.GetCustomAttribute<InjectAttributeBase>();
                    if (TakeExtra(extras, p.ParameterType, out var extra))
                    {
                        args[i] = extra;
                        continue;
                    }

                    var optional = (attribute != null && attribute.Optional) || p.HasDefaultValue;
                    args[i] = Resolve(p.ParameterType, attribute?.Id, optional);
                    if (args[i] == null && p.HasDefaultValue) args[i] = p.DefaultValue;
                }

                var instance = constructor.Invoke(args);
                created?.Invoke(instance);
                InjectMembers(instance, extras);
                return instance;
            }
            finally
            {
                Building.RemoveAt(Building.Count - 1);
            }
        }

        private static ConstructorInfo PickConstructor(Type type)
        {
            var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = all.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true));
            if (marked != null) return marked;
            var candidates = all.Where(c => c.IsPublic).ToArray();
            if (candidates.Length == 0) candidates = all;
            if (candidates.Length == 0) throw new ZenjectException("No constructor found for type '" + Name(type) + "'");
            return candidates.OrderByDescending(c => c.GetParameters().Length).First();
        }

        private static bool TakeExtra(List<object> extras, Type type, out object value)
        {
            var index = extras.FindIndex(a => a != null && type.IsInstanceOfType(a));
            value = index >= 0 ? extras[index] : null;
            if (index >= 0) extras.RemoveAt(index);
            return index >= 0;
        }

        public void Inject(object injectable)
        {
            InjectExplicit(injectable, new object[0]);
        }

        internal void InjectExplicit(object injectable, object[] extraArgs)
        {
            Building.Add(injectable.GetType());
            try
            {
                InjectMembers(injectable, extraArgs.ToList());
            }
            finally
            {
                Building.RemoveAt(Building.Count - 1);
            }
        }

        private void InjectMembers(object instance, List<object> extras)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly;
            var hierarchy = new List<Type>();
            for (var t = instance.GetType(); t != null && t != typeof(object); t = t.BaseType) hierarchy.Insert(0, t);

            foreach (var t in hierarchy)
            {
                foreach (var field in t.GetFields(flags))
                {
                    var attribute = field.GetCustomAttribute<InjectAttributeBase>();
                    if (attribute == null) continue;
                    if (ResolveMember(field.FieldType, attribute, extras, out var value)) field.SetValue(instance, value);
                }

                foreach (var property in t.GetProperties(flags))
                {
                    var attribute = property.GetCustomAttribute<InjectAttributeBase>();
                    if (attribute == null || !property.CanWrite) continue;
                    if (ResolveMember(property.PropertyType, attribute, extras, out var value)) property.SetValue(instance, value);
                }
            }

            foreach (var t in hierarchy)
            {
                foreach (var method in t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), true)))
                {
                    var args = method.GetParameters().Select(p =>
                    {
                        var attribute = p.GetCustomAttribute<InjectAttributeBase>();
                        if (TakeExtra(extras, p.ParameterType, out var extra)) return extra;
                        var value = Resolve(p.ParameterType, attribute?.Id, (attribute != null && attribute.Optional) || p.HasDefaultValue);
                        return value == null && p.HasDefaultValue ? p.DefaultValue : value;
                    }).ToArray();
                    method.Invoke(instance, args);
                }
            }
        }

        private bool ResolveMember(Type type, InjectAttributeBase attribute, List<object> extras, out object value)
        {
            if (TakeExtra(extras, type, out value)) return true;
            value = Resolve(type, attribute.Id, attribute.Optional);
            return value != null;
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        /// Like Zenject, the prefab is cloned inactive so that its behaviours are injected before their Awake.
        public GameObject InstantiatePrefab(Object prefab, Transform parent)
        {
            var original = prefab as GameObject ?? ((Component)prefab).gameObject;
            var wasActive = original.activeSelf;
            if (wasActive) original.SetActive(false);
            var clone = Object.Instantiate(original, parent);
            if (wasActive) original.SetActive(true);
            InjectGameObject(clone);
            if (wasActive) clone.SetActive(true);
            return clone;
        }

        public T InstantiateComponent<T>(GameObject gameObject, params object[] extraArgs) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            InjectExplicit(component, extraArgs);
            return component;
        }

        #endregion
    }
}

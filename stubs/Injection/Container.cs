// Small working replacement of the injection library (VContainer), written from the game's calls:
// a scope's Awake runs Configure, then fills the [Inject] fields of the registered scene components
// and of the objects in autoInjectGameObjects; instances and factories resolve by type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VContainer.Unity;
using Object = UnityEngine.Object;

namespace VContainer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class InjectAttribute : Attribute { }

    public enum Lifetime { Transient, Singleton, Scoped }

    public interface IObjectResolver
    {
        T Instantiate<T>(T prefab, Transform parent) where T : Object;
    }

    public interface IContainerBuilder
    {
        void RegisterInstance<T>(T instance);
        void RegisterFactory<T>(Func<IObjectResolver, Func<T>> factory, Lifetime lifetime);
        void RegisterFactory<T1, T2, T>(Func<IObjectResolver, Func<T1, T2, T>> factory, Lifetime lifetime);
        void UseComponents(Action<ComponentsBuilder> configuration);
    }

    public sealed class ComponentsBuilder
    {
        readonly Container _container;
        internal ComponentsBuilder(Container container) { _container = container; }

        /// <summary>Registers the scene's component of this type; none there is an error.</summary>
        public void AddInHierarchy<T>() where T : Component
        {
            var found = StandIn.Engine.SceneObjects().SelectMany(o => o.GetComponents<T>()).FirstOrDefault()
                        ?? throw new VContainerException($"Component {typeof(T)} is not in this scene");
            _container.Add(typeof(T), found);
            _container.ToInject.Add(found);
        }
    }

    public sealed class VContainerException : Exception
    {
        public VContainerException(string message) : base(message) { }
    }

    internal sealed class Container : IContainerBuilder, IObjectResolver
    {
        readonly Dictionary<Type, object> _instances = new();
        internal readonly List<object> ToInject = new();

        internal void Add(Type type, object instance) => _instances[type] = instance;

        public void RegisterInstance<T>(T instance) => Add(typeof(T), instance);
        /// <summary>
        /// The lifetime argument is ignored: the outer factory runs once here at registration, and
        /// the Func it returns is stored as the only instance for that Func type.
        /// </summary>
        public void RegisterFactory<T>(Func<IObjectResolver, Func<T>> factory, Lifetime lifetime) => Add(typeof(Func<T>), factory(this));
        public void RegisterFactory<T1, T2, T>(Func<IObjectResolver, Func<T1, T2, T>> factory, Lifetime lifetime) =>
            Add(typeof(Func<T1, T2, T>), factory(this));
        public void UseComponents(Action<ComponentsBuilder> configuration) => configuration(new ComponentsBuilder(this));

        public object Resolve(Type type) =>
            type == typeof(IObjectResolver) ? this
            : _instances.TryGetValue(type, out var v) ? v
            : throw new VContainerException($"No such registration of type: {type}");

        /// <summary>Fills the [Inject] fields, private, readonly and those of base classes.</summary>
        public void Inject(object instance)
        {
            // Only fields are filled; [Inject] properties, methods and constructors, which
            // VContainer also injects, are skipped here.
            for (var t = instance.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(InjectAttribute)))
                        f.SetValue(instance, Resolve(f.FieldType));
        }

        internal void InjectGameObject(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true)) Inject(c);
        }

        /// <summary>Copies the prefab and fills the copy's hierarchy before it wakes.</summary>
        public T Instantiate<T>(T prefab, Transform parent) where T : Object
        {
            var source = prefab as GameObject ?? ((Component)(Object)prefab).gameObject;
            var wasActive = source.activeSelf;
            // The prefab is deactivated for the copy so that the copy's components are not woken
            // before their fields are filled; the copy is then given the prefab's earlier active
            // state.
            source.SetActive(false);
            T copy;
            try
            {
                copy = Object.Instantiate(prefab, parent);
            }
            finally
            {
                source.SetActive(wasActive);
            }
            var go = copy as GameObject ?? ((Component)(Object)copy).gameObject;
            InjectGameObject(go);
            go.SetActive(wasActive);
            return copy;
        }
    }
}

namespace VContainer.Unity
{
    public class LifetimeScope : MonoBehaviour
    {
        public List<GameObject> autoInjectGameObjects = new();
        public IObjectResolver Container { get; private set; }

        protected virtual void Configure(IContainerBuilder builder) { }

        protected virtual void Awake()
        {
            var container = new Container();
            Configure(container);
            Container = container;
            foreach (var c in container.ToInject) container.Inject(c);
            foreach (var go in autoInjectGameObjects.Where(go => go)) container.InjectGameObject(go);
        }
    }
}

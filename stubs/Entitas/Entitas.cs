// Stand-in for the Entitas ECS library: only the members this project calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Entitas.CodeGeneration.Attributes {
    [AttributeUsage(AttributeTargets.Method)] public class PostConstructorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DontGenerateAttribute : Attribute {
        public DontGenerateAttribute(bool generateIndex = true) { }
    }
}

namespace Entitas {
    public interface IComponent { }

    public interface IEntity {
        int creationIndex { get; }
        bool HasComponent(int index);
        IComponent GetComponent(int index);
        void Destroy();
    }

    /// <summary>
    /// Holds components by index. Adding, replacing or removing one tells the context, which keeps
    /// its groups up to date.
    /// </summary>
    public class Entity : IEntity {
        internal IComponent[] _components;
        internal Action<Entity, int, IComponent, IComponent> _onChanged;
        internal Action<Entity> _onDestroy;
        public int creationIndex { get; internal set; }

        public bool HasComponent(int index) { return _components[index] != null; }
        public IComponent GetComponent(int index) { return _components[index]; }
        public int[] GetComponentIndices() { return Enumerable.Range(0, _components.Length).Where(HasComponent).ToArray(); }

        public void AddComponent(int index, IComponent component) {
            // This stub throws InvalidOperationException; Entitas throws its own
            // EntityAlreadyHasComponentException instead.
            if (HasComponent(index)) throw new InvalidOperationException("Entity already has component " + index);
            set(index, component);
        }
        public void ReplaceComponent(int index, IComponent component) { set(index, component); }
        public void RemoveComponent(int index) {
            // This stub throws InvalidOperationException; Entitas throws its own
            // EntityDoesNotHaveComponentException instead.
            if (!HasComponent(index)) throw new InvalidOperationException("Entity has no component " + index);
            set(index, null);
        }
        void set(int index, IComponent component) {
            var previous = _components[index];
            _components[index] = component;
            if (_onChanged != null) _onChanged(this, index, previous, component);
        }
        /// <summary>
        /// Calling Destroy twice passes quietly in this stub, while Entitas throws when Destroy is
        /// called on an entity that is already destroyed.
        /// </summary>
        public void Destroy() {
            foreach (var i in GetComponentIndices()) set(i, null);
            if (_onDestroy != null) _onDestroy(this);
        }
    }

    public interface IMatcher<T> where T : class, IEntity {
        int[] indices { get; }
        bool Matches(T entity);
    }

    public class Matcher<T> : IMatcher<T> where T : class, IEntity {
        public int[] indices { get; private set; }
        /// <summary>
        /// This stub keeps the indices exactly as given, while Entitas AllOf removes duplicates and
        /// sorts them. Here AllOf(1, 2) and AllOf(2, 1) therefore get separate groups, because
        /// GetGroup compares the index lists in order.
        /// </summary>
        public static IMatcher<T> AllOf(params int[] indices) { return new Matcher<T> { indices = indices }; }
        public bool Matches(T entity) { return indices.All(entity.HasComponent); }
    }

    public static class MatcherExtension {
        /// <summary>Collectors here always collect on Added, so the matcher itself is the trigger.</summary>
        public static IMatcher<T> Added<T>(this IMatcher<T> matcher) where T : class, IEntity { return matcher; }
    }

    public delegate void GroupChanged<T>(IGroup<T> group, T entity, int index, IComponent component) where T : class, IEntity;

    public interface IGroup<T> where T : class, IEntity {
        event GroupChanged<T> OnEntityAdded;
        event GroupChanged<T> OnEntityRemoved;
        int count { get; }
        T[] GetEntities();
        List<T> GetEntities(List<T> buffer);
    }

    /// <summary>
    /// The entities that match a matcher. Adding or replacing a matched component raises Added (a
    /// replace first raises Removed with the previous component).
    /// </summary>
    public class Group<T> : IGroup<T> where T : class, IEntity {
        readonly HashSet<T> _entities = new HashSet<T>();
        public readonly IMatcher<T> matcher;
        public event GroupChanged<T> OnEntityAdded;
        public event GroupChanged<T> OnEntityRemoved;
        public Group(IMatcher<T> matcher) { this.matcher = matcher; }
        public int count { get { return _entities.Count; } }
        public T[] GetEntities() { return _entities.OrderBy(e => e.creationIndex).ToArray(); }
        public List<T> GetEntities(List<T> buffer) { buffer.Clear(); buffer.AddRange(GetEntities()); return buffer; }

        internal void Update(T entity, int index, IComponent previous, IComponent current) {
            if (matcher.Matches(entity)) {
                if (!_entities.Add(entity) && OnEntityRemoved != null) OnEntityRemoved(this, entity, index, previous);
                if (OnEntityAdded != null) OnEntityAdded(this, entity, index, current);
            } else if (_entities.Remove(entity) && OnEntityRemoved != null) {
                OnEntityRemoved(this, entity, index, previous);
            }
        }
    }

    public interface ICollector<T> where T : class, IEntity {
        int count { get; }
        List<T> TakeEntities();
    }

    /// <summary>Collects each entity that its group adds, once, until taken.</summary>
    public class Collector<T> : ICollector<T> where T : class, IEntity {
        readonly List<T> _collected = new List<T>();
        public Collector(IGroup<T> group) {
            group.OnEntityAdded += (g, e, i, c) => { lock (_collected) if (!_collected.Contains(e)) _collected.Add(e); };
        }
        public int count { get { return _collected.Count; } }
        public List<T> TakeEntities() {
            lock (_collected) { var taken = new List<T>(_collected); _collected.Clear(); return taken; }
        }
    }

    public interface IContext {
        void Reset();
    }

    public interface IContext<T> : IContext where T : class, IEntity {
        T CreateEntity();
        T[] GetEntities();
        IGroup<T> GetGroup(IMatcher<T> matcher);
        ICollector<T> CreateCollector(IMatcher<T> matcher);
    }

    public interface IContexts {
        IContext[] allContexts { get; }
    }

    public class Context<T> : IContext<T> where T : Entity, new() {
        readonly int _totalComponents;
        readonly List<T> _entities = new List<T>();
        readonly List<Group<T>> _groups = new List<Group<T>>();
        readonly Dictionary<string, IEntityIndex> _indices = new Dictionary<string, IEntityIndex>();
        int _creationIndex;

        public Context(int totalComponents) { _totalComponents = totalComponents; }

        public T CreateEntity() {
            var entity = new T { creationIndex = _creationIndex++ };
            entity._components = new IComponent[_totalComponents];
            entity._onChanged = (e, i, p, c) => {
                foreach (var g in _groups.Where(g => g.matcher.indices.Contains(i)).ToArray()) g.Update((T)e, i, p, c);
            };
            entity._onDestroy = e => _entities.Remove((T)e);
            _entities.Add(entity);
            return entity;
        }

        public T[] GetEntities() { return _entities.ToArray(); }

        public IGroup<T> GetGroup(IMatcher<T> matcher) {
            var group = _groups.FirstOrDefault(g => g.matcher.indices.SequenceEqual(matcher.indices));
            if (group == null) {
                group = new Group<T>(matcher);
                foreach (var e in _entities.Where(matcher.Matches)) group.Update(e, -1, null, null);
                _groups.Add(group);
            }
            return group;
        }

        public ICollector<T> CreateCollector(IMatcher<T> matcher) { return new Collector<T>(GetGroup(matcher)); }

        public void AddEntityIndex(IEntityIndex index) { _indices.Add(index.name, index); }
        /// <summary>
        /// A name that was never added throws the dictionary's KeyNotFoundException in this stub;
        /// Entitas throws its own context exception for a missing index.
        /// </summary>
        public IEntityIndex GetEntityIndex(string name) { return _indices[name]; }

        public void Reset() {
            foreach (var e in GetEntities()) e.Destroy();
            _creationIndex = 0;
        }
    }

    public interface IEntityIndex {
        string name { get; }
    }

    /// <summary>
    /// Entities of a group by key. The key comes from the component each group event carries, so a
    /// replace moves the entity from its old key to its new one.
    /// </summary>
    public class EntityIndex<T, K> : IEntityIndex where T : class, IEntity {
        readonly Dictionary<K, HashSet<T>> _index = new Dictionary<K, HashSet<T>>();
        readonly Func<T, IComponent, K> _getKey;
        public string name { get; private set; }

        public EntityIndex(string name, IGroup<T> group, Func<T, IComponent, K> getKey) {
            this.name = name;
            _getKey = getKey;
            foreach (var e in group.GetEntities()) add(e, null);
            group.OnEntityAdded += (g, e, i, c) => add(e, c);
            group.OnEntityRemoved += (g, e, i, c) => GetEntities(_getKey(e, c)).Remove(e);
        }

        void add(T entity, IComponent component) { GetEntities(_getKey(entity, component)).Add(entity); }

        public HashSet<T> GetEntities(K key) {
            HashSet<T> entities;
            if (!_index.TryGetValue(key, out entities)) _index[key] = entities = new HashSet<T>();
            return entities;
        }
    }

    public interface ISystem { }
    public interface IInitializeSystem : ISystem { void Initialize(); }
    public interface IExecuteSystem : ISystem { void Execute(); }
    public interface ICleanupSystem : ISystem { void Cleanup(); }

    /// <summary>
    /// Runs Execute(list) on the collected entities that pass Filter at execution time. The collector
    /// is emptied first, so what Execute changes is collected again for the next run.
    /// </summary>
    public abstract class ReactiveSystem<T> : IExecuteSystem where T : class, IEntity {
        readonly ICollector<T> _collector;
        protected ReactiveSystem(IContext<T> context) { _collector = GetTrigger(context); }
        protected abstract ICollector<T> GetTrigger(IContext<T> context);
        protected abstract bool Filter(T entity);
        protected abstract void Execute(List<T> entities);

        public void Execute() {
            if (_collector.count == 0) return;
            var entities = _collector.TakeEntities().Where(Filter).ToList();
            if (entities.Count > 0) Execute(entities);
        }
    }

    public class Systems : IInitializeSystem, IExecuteSystem, ICleanupSystem {
        readonly List<ISystem> _systems = new List<ISystem>();
        public virtual Systems Add(ISystem system) { _systems.Add(system); return this; }
        public void Initialize() { foreach (var s in _systems.OfType<IInitializeSystem>()) s.Initialize(); }
        public void Execute() { foreach (var s in _systems.OfType<IExecuteSystem>()) s.Execute(); }
        public void Cleanup() { foreach (var s in _systems.OfType<ICleanupSystem>()) s.Cleanup(); }
    }

    public class Feature : Systems {
        public Feature() { }
        public Feature(string name) { }
    }
}

// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components, active or not.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keepOnLoad;
        internal bool _isPrefab;
        private string _tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            base.SetName(name);
            Engine.RegisterGameObject(this);
            AttachTransform(new Transform());
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            if (components == null)
            {
                return;
            }
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>A bare object with no transform yet, used while cloning.</summary>
        internal GameObject(string name, bool bare)
        {
            base.SetName(name);
            Engine.RegisterGameObject(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is stored, and null becomes "Untagged", whereas Unity throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag
        {
            get => _tag;
            set => _tag = value ?? "Untagged";
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf || t._gameObject._isPrefab)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>The active scene, or the DontDestroyOnLoad scene for objects kept across loads.</summary>
        /// <summary>Prefab assets belong to no scene.</summary>
        public Scene scene => _transform.root._gameObject._isPrefab ? default(Scene)
            : _transform.root._gameObject._keepOnLoad ? SceneManager.KeptScene : SceneManager.GetActiveScene();

        public bool CompareTag(string tag) => _tag == tag;

        /// <summary>
        /// Turning an object off runs OnDisable below it and stops its coroutines; turning it on runs
        /// Awake (the first time) and OnEnable.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now)
                {
                    Lifecycle.Activate(this);
                }
                else
                {
                    Lifecycle.Deactivate(this);
                }
            }
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            // Only whole names are compared here, whereas Unity's Find reads a name containing '/'
            // as a path through the hierarchy.
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the component and any missing component named by its [RequireComponent]; on an active
        /// object a MonoBehaviour gets Awake and OnEnable at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return _transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = Lifecycle.Create(componentType);
            if (component == null)
            {
                return null;
            }
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Lifecycle.Awaken(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T result ? result : default;

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) =>
            GetComponentInChildren(typeof(T), includeInactive) is T result ? result : default;

        /// <summary>Depth-first search of this object and its children; inactive ones only if asked.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, activeInHierarchy, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, activeInHierarchy, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        public T GetComponentInParent<T>() => GetComponentInParent(typeof(T)) is T result ? result : default;

        /// <summary>This object or the nearest parent with the component, among active objects.</summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                GameObject go = t._gameObject;
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!Messages.Send(this, methodName, value))
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.RegisterBehaviour(behaviour);
            }
        }

        internal void AttachTransform(Transform transform)
        {
            transform._gameObject = this;
            _transform = transform;
            _components.Insert(0, transform);
        }

        /// <summary>Swaps the plain Transform for a RectTransform, keeping place, parent and children.</summary>
        private void ReplaceTransform(Transform replacement)
        {
            Transform old = _transform;
            replacement._localRotation = old._localRotation;
            replacement._localScale = old._localScale;
            replacement._parent = old._parent;
            if (old._parent != null)
            {
                int index = old._parent._children.IndexOf(old);
                old._parent._children[index] = replacement;
            }
            foreach (Transform child in old._children)
            {
                child._parent = replacement;
                replacement._children.Add(child);
            }
            old._children.Clear();
            old._parent = null;
            _components.Remove(old);
            old._destroyed = true;
            AttachTransform(replacement);
            replacement.localPosition = old._localPosition;
        }

        private void CollectInChildren(Type type, bool includeInactive, bool active, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !active)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in _transform._children)
            {
                GameObject go = child._gameObject;
                go.CollectInChildren(type, includeInactive, active && go._activeSelf, found, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }
    }
}

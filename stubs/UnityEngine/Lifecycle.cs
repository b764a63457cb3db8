// Stand-in engine internals: the order of Awake, OnEnable, OnDisable and OnDestroy, and how objects are destroyed.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static Component Create(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Messages.Report(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Awake the first time, then OnEnable if the behaviour is enabled.</summary>
        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (behaviour._destroyed)
            {
                return;
            }
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                Messages.Call(behaviour, "Awake");
            }
            if (behaviour._destroyed || behaviour._dying || !behaviour._gameObject.activeInHierarchy)
            {
                return;
            }
            if (behaviour._enabled && !behaviour._live)
            {
                Enable(behaviour);
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            behaviour._live = true;
            Messages.Call(behaviour, "OnEnable");
            if (!behaviour._started)
            {
                Engine.QueueStart(behaviour);
            }
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour._live)
            {
                return;
            }
            behaviour._live = false;
            Messages.Call(behaviour, "OnDisable");
        }

        /// <summary>The object has just become active in the hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour behaviour)
                {
                    Awaken(behaviour);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._parent == go._transform && child._gameObject._activeSelf && go.activeInHierarchy)
                {
                    Activate(child._gameObject);
                }
            }
        }

        /// <summary>The object has just become inactive in the hierarchy.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    Disable(behaviour);
                    Coroutines.StopAll(behaviour);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._parent == go._transform && child._gameObject._activeSelf)
                {
                    Deactivate(child._gameObject);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed || obj._dying)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name
                        + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj._dying = true;
                    if (obj is ScriptableObject)
                    {
                        Messages.Call(obj, "OnDisable");
                        Messages.Call(obj, "OnDestroy");
                    }
                    obj._destroyed = true;
                    Engine.UnregisterAsset(obj);
                    break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            CollectSubtree(root, all);
            foreach (GameObject go in all)
            {
                go._dying = true;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour behaviour && !c._destroyed)
                    {
                        Disable(behaviour);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour behaviour && !c._destroyed && behaviour._awoken)
                    {
                        Messages.Call(behaviour, "OnDestroy");
                    }
                }
            }
            Transform rootTransform = root._transform;
            if (rootTransform._parent != null)
            {
                rootTransform._parent._children.Remove(rootTransform);
                rootTransform._parent = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go._components)
                {
                    MarkDestroyed(c);
                }
                go._destroyed = true;
            }
            Engine.NoteDestroyed();
        }

        private static void DestroyComponent(Component component)
        {
            component._dying = true;
            if (component is MonoBehaviour behaviour)
            {
                Disable(behaviour);
                if (behaviour._awoken)
                {
                    Messages.Call(behaviour, "OnDestroy");
                }
            }
            component._gameObject?._components.Remove(component);
            MarkDestroyed(component);
            Engine.NoteDestroyed();
        }

        private static void MarkDestroyed(Component component)
        {
            component._destroyed = true;
            if (component is MonoBehaviour behaviour)
            {
                behaviour._live = false;
                Coroutines.StopAll(behaviour);
                Engine.CancelInvokes(behaviour, null);
            }
        }

        private static void CollectSubtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go._transform._children)
            {
                CollectSubtree(child._gameObject, all);
            }
        }
    }
}

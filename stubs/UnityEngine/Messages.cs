// Stand-in engine internals: finds message methods (Awake, Update, OnTriggerEnter2D...) by name, private ones too, and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>
        /// The method of that name declared nearest to the object's class (base classes too, private
        /// ones included), taking no parameter or one; the one-parameter form is preferred when an
        /// argument is passed.
        /// </summary>
        internal static MethodInfo Find(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (s_cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo none = null;
                MethodInfo one = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 0 && none == null)
                    {
                        none = m;
                    }
                    else if (count == 1 && one == null)
                    {
                        one = m;
                    }
                }
                found = withArgument ? one ?? none : none ?? one;
                if (found != null)
                {
                    break;
                }
            }
            s_cache[key] = found;
            return found;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name, false) != null;

        /// <summary>Calls the message if the object's class has it; an exception is logged, not thrown.</summary>
        internal static void Call(object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, false);
            if (method != null && method.GetParameters().Length == 0)
            {
                Invoke(target, method, null);
            }
        }

        internal static void Call(object target, string name, object argument)
        {
            MethodInfo method = Find(target.GetType(), name, true);
            if (method != null)
            {
                Invoke(target, method, argument);
            }
        }

        /// <summary>Sends the message to every live MonoBehaviour of the object; false if none has it.</summary>
        internal static bool Send(GameObject go, string name, object argument)
        {
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour && !c._destroyed)
                {
                    MethodInfo method = Find(c.GetType(), name, true);
                    if (method != null)
                    {
                        received = true;
                        Invoke(c, method, argument);
                    }
                }
            }
            return received;
        }

        /// <summary>A delegate for a per-frame message (Update, FixedUpdate, LateUpdate), or null.</summary>
        internal static Action Bind(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = Find(behaviour.GetType(), name, false);
            if (method == null || method.GetParameters().Length != 0)
            {
                return null;
            }
            if (method.ReturnType != typeof(void))
            {
                return () => Invoke(behaviour, method, null);
            }
            return (Action)Delegate.CreateDelegate(typeof(Action), behaviour, method);
        }

        internal static void Invoke(object target, MethodInfo method, object argument)
        {
            object result;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return;
            }
            catch (ArgumentException e)
            {
                Report(e);
                return;
            }
            // A message written as a coroutine runs as one, as Start can be.
            if (result is IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        /// <summary>An exception thrown by a script is logged and the frame goes on, as in the engine.</summary>
        internal static void Report(Exception e)
        {
            Debug.LogException(e);
        }

        private static bool IsEngineBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(ScriptableObject)
            || t == typeof(Object) || t == typeof(object);
    }
}

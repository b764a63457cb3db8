// Stand-in for UnityEngine.ScriptableObject: a data object outside any scene; gets Awake and OnEnable when made.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = Construct(type);
            if (instance != null)
            {
                Awaken(instance);
            }
            return instance;
        }

        /// <summary>A new instance with its field initializers run and no message sent yet.</summary>
        internal static ScriptableObject Construct(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject class.");
                return null;
            }
            try
            {
                return (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Messages.Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Awaken(ScriptableObject instance)
        {
            Messages.Call(instance, "Awake");
            if (!instance._destroyed)
            {
                Messages.Call(instance, "OnEnable");
            }
        }
    }
}

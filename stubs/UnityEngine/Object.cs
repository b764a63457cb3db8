// Stand-in for UnityEngine.Object: the base of every engine object; compares equal to null once destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives each engine object an instance ID, registers objects that are neither GameObjects nor
    /// Components as assets, queues or runs destruction, and clones and finds objects; once
    /// destroyed, an object compares equal to null through ==, != and the bool conversion.
    /// </summary>
    public class Object
    {
        private static int s_nextInstanceId;

        private readonly int _instanceId;
        private string _name = "";

        /// <summary>Set once the object has been destroyed; it then compares equal to null.</summary>
        internal bool _destroyed;

        /// <summary>Set while a Destroy is waiting for the end of the frame.</summary>
        internal bool _destroyPending;

        /// <summary>Set while OnDisable/OnDestroy run for a destroy, so it is not started twice.</summary>
        internal bool _dying;

        public Object()
        {
            _instanceId = ++s_nextInstanceId;
            if (!(this is GameObject) && !(this is Component))
            {
                Engine.RegisterAsset(this);
            }
        }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;

        internal virtual void SetName(string value) => _name = value ?? "";

        public int GetInstanceID() => _instanceId;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys the object at the end of the frame, or t seconds of scaled time later.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            // allowDestroyingAssets is ignored here, so an asset is destroyed like any other
            // object; Unity refuses to destroy an asset and logs an error unless that argument is
            // true.
            Lifecycle.DestroyNow(obj);
        }

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        /// <summary>Keeps the object's root hierarchy alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Cloner.Instantiate(original, null, false, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, false, false, default, default);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Instantiate(original, parent, worldPositionStays, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Instantiate(original, null, false, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, false, true, position, rotation);

        /// <summary>First live object of the type; components count only on active GameObjects.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object obj in Engine.FindObjects(type, false))
            {
                return obj;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object obj in Engine.FindObjects(typeof(T), false))
            {
                result.Add((T)obj);
            }
            return result.ToArray();
        }

        internal static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj._destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() => _instanceId;

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
    }
}

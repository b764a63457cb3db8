// Stand-in engine internals: which fields the engine serializes (what Instantiate copies and data assets fill).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, List<FieldInfo>> s_cache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// The serialized fields, own and inherited, most derived class first: in script classes the
        /// public and [SerializeField] fields; in the engine stand-in's own classes every field not
        /// marked [NonSerialized]. Static, readonly and const fields and fields of a type the engine
        /// cannot serialize (delegates, interfaces, dictionaries...) are left out.
        /// </summary>
        internal static List<FieldInfo> Of(Type type)
        {
            if (s_cache.TryGetValue(type, out List<FieldInfo> fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    if (IsSerialized(field))
                    {
                        fields.Add(field);
                    }
                }
            }
            s_cache[type] = fields;
            return fields;
        }

        internal static bool IsSerializableType(Type t)
        {
            // Decimal counts as serializable here, unlike Unity, whose serializer leaves decimal
            // fields out.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef)
            {
                return false;
            }
            if (t.IsArray)
            {
                Type element = t.GetElementType();
                return t.GetArrayRank() == 1 && !IsCollection(element) && IsSerializableType(element);
            }
            if (IsList(t))
            {
                Type element = t.GetGenericArguments()[0];
                return !IsCollection(element) && IsSerializableType(element);
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || t == typeof(object))
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsCollection(Type t) => t.IsArray || IsList(t);

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            bool engineDeclared = field.DeclaringType.Assembly == typeof(Object).Assembly;
            if (!engineDeclared && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsCoreBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform)
            || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object) || t == typeof(ValueType);
    }
}

// Stand-in engine internals: fills a data asset's serialized fields from its JSON file (the format Resources.Load reads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// One JSON object whose keys are field names. Numbers, bools, strings; enums by name or number;
    /// structs (Vector2/3, Color...) as objects of their fields; arrays and lists as arrays;
    /// [Serializable] classes as nested objects; asset fields (Sprite, AudioClip...) given a name get
    /// a blank placeholder of that name; a ScriptableObject field takes a Resources path or an inline
    /// object; GameObject and Component fields stay null. Absent keys keep the initializer value.
    /// </summary>
    internal static class JsonAssets
    {
        private static readonly Dictionary<(Type, string), Object> s_placeholders = new Dictionary<(Type, string), Object>();

        internal static void ClearPlaceholders() => s_placeholders.Clear();

        internal static void Populate(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                Debug.LogWarning("Expected a JSON object for " + target.GetType().Name + ", got " + json.ValueKind);
                return;
            }
            Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
            Dictionary<string, FieldInfo> fieldsIgnoringCase = new Dictionary<string, FieldInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldInfo field in SerializedFields.Of(target.GetType()))
            {
                fields.TryAdd(field.Name, field);
                fieldsIgnoringCase.TryAdd(field.Name, field);
            }
            foreach (JsonProperty property in json.EnumerateObject())
            {
                // A key with no exact match is tried again ignoring case, unlike Unity's
                // JsonUtility, which matches field names exactly. Keys that match no serialized
                // field are skipped.
                if (!fields.TryGetValue(property.Name, out FieldInfo field)
                    && !fieldsIgnoringCase.TryGetValue(property.Name, out field))
                {
                    continue;
                }
                if (!IsSettable(field.FieldType))
                {
                    continue;
                }
                try
                {
                    field.SetValue(target, Convert(property.Value, field.FieldType, property.Name));
                }
                catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is ArgumentException
                    || e is OverflowException || e is InvalidCastException)
                {
                    Debug.LogWarning("Data asset field '" + property.Name + "' of " + target.GetType().Name + " not read: " + e.Message);
                }
            }
        }

        /// <summary>GameObject and Component references are never read from data: prefabs are not written.</summary>
        private static bool IsSettable(Type type) =>
            !(typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type));

        private static object Convert(JsonElement json, Type type, string name)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.Number ? json.GetDouble() != 0 : json.GetBoolean();
            }
            if (type.IsEnum)
            {
                // Enum names are read case-insensitively, and numbers are read too. Unity's
                // JsonUtility reads enums only as numbers.
                return json.ValueKind == JsonValueKind.String
                    ? Enum.Parse(type, json.GetString(), true)
                    : Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return json.ValueKind == JsonValueKind.String
                    ? System.Convert.ChangeType(json.GetString(), type, CultureInfo.InvariantCulture)
                    : System.Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ConvertAsset(json, type, name);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                List<object> items = ReadArray(json, element, name);
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (SerializedFields.IsList(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in ReadArray(json, type.GetGenericArguments()[0], name))
                {
                    list.Add(item);
                }
                return list;
            }
            if (type.IsValueType)
            {
                object boxed = Activator.CreateInstance(type);
                if (type == typeof(Color))
                {
                    boxed = new Color(0f, 0f, 0f, 1f);
                }
                PopulateStruct(boxed, json);
                return boxed;
            }
            if (json.ValueKind != JsonValueKind.Object)
            {
                throw new FormatException("expected an object for " + type.Name);
            }
            // The engine fills serialized classes without calling a constructor that takes arguments.
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Populate(instance, json);
            return instance;
        }

        private static List<object> ReadArray(JsonElement json, Type element, string name)
        {
            if (json.ValueKind != JsonValueKind.Array)
            {
                throw new FormatException("expected an array");
            }
            List<object> items = new List<object>();
            foreach (JsonElement item in json.EnumerateArray())
            {
                items.Add(IsSettable(element) ? Convert(item, element, name) : null);
            }
            return items;
        }

        /// <summary>Struct members by field name, else by settable property (Rect's width, Bounds' size...).</summary>
        private static void PopulateStruct(object boxed, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                throw new FormatException("expected an object for " + boxed.GetType().Name);
            }
            Type type = boxed.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
            foreach (JsonProperty property in json.EnumerateObject())
            {
                FieldInfo field = type.GetField(property.Name, flags | BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(boxed, Convert(property.Value, field.FieldType, property.Name));
                    continue;
                }
                PropertyInfo member = type.GetProperty(property.Name, flags);
                if (member != null && member.CanWrite)
                {
                    member.SetValue(boxed, Convert(property.Value, member.PropertyType, property.Name));
                }
            }
        }

        private static Object ConvertAsset(JsonElement json, Type type, string name)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return Resources.LoadAsset(json.GetString(), type);
                }
                if (json.ValueKind == JsonValueKind.Object)
                {
                    ScriptableObject inline = ScriptableObject.Construct(type);
                    if (inline == null)
                    {
                        return null;
                    }
                    inline.name = name;
                    Populate(inline, json);
                    ScriptableObject.Awaken(inline);
                    return inline;
                }
                throw new FormatException("expected a path or an object");
            }
            if (json.ValueKind != JsonValueKind.String)
            {
                throw new FormatException("expected the name of a " + type.Name);
            }
            return Placeholder(type, json.GetString());
        }

        /// <summary>A blank asset of that type and name, the same object for the same name.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (s_placeholders.TryGetValue((type, name), out Object existing) && !Object.IsNull(existing))
            {
                return existing;
            }
            if (type.IsAbstract)
            {
                Debug.LogWarning("No placeholder can be made for the abstract type " + type.Name);
                return null;
            }
            Object placeholder;
            try
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                Debug.LogWarning("No placeholder can be made for " + type.Name + ": it has no parameterless constructor");
                return null;
            }
            placeholder.name = name;
            s_placeholders[(type, name)] = placeholder;
            return placeholder;
        }
    }
}

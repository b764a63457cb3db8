// Stand-in engine internals: Object.Instantiate, which clones a hierarchy and its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        private static readonly MethodInfo s_memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Clones a GameObject hierarchy (or the one a component sits on), a ScriptableObject or another
        /// asset. Every component clone is made fresh and then gets the serialized fields; references
        /// to objects inside the cloned hierarchy point at their clones. Awake/OnEnable then run on the
        /// clone as on creation.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool placed,
            Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (Object.IsNull(parent))
            {
                parent = null;
            }
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = ScriptableObject.Construct(asset.GetType());
                CopyFields(asset, copy, null, 0);
                copy.name = asset.name + "(Clone)";
                ScriptableObject.Awaken(copy);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            bool toRect = parent is RectTransform;
            GameObject root = CloneTree(source, toRect, map, pairs);
            root.name = source.name + "(Clone)";
            Transform rootTransform = root._transform;
            if (parent != null)
            {
                rootTransform._parent = parent;
                parent._children.Add(rootTransform);
            }
            CopyTransforms(source._transform, rootTransform);

            Transform sourceTransform = source._transform;
            if (placed)
            {
                rootTransform.rotation = rotation;
                rootTransform.position = position;
            }
            else if (parent == null || worldPositionStays)
            {
                rootTransform.rotation = sourceTransform.rotation;
                rootTransform.position = sourceTransform.position;
                if (parent != null)
                {
                    Vector3 worldScale = sourceTransform.lossyScale;
                    Vector3 parentScale = parent.lossyScale;
                    rootTransform._localScale = new Vector3(Divide(worldScale.x, parentScale.x),
                        Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                }
            }

            foreach ((Component from, Component to) in pairs)
            {
                if (from is Behaviour behaviour)
                {
                    ((Behaviour)to)._enabled = behaviour._enabled;
                }
                CopyFields(from, to, map, 0);
            }

            if (root.activeInHierarchy)
            {
                Lifecycle.Activate(root);
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, bool toRect, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source.name, true);
            go._activeSelf = source._activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            Transform transform = source._transform is RectTransform || toRect ? new RectTransform() : new Transform();
            go.AttachTransform(transform);
            map[source] = go;
            map[source._transform] = transform;
            foreach (Component component in source._components)
            {
                if (component is Transform || component._destroyed)
                {
                    continue;
                }
                Component copy = Lifecycle.Create(component.GetType());
                if (copy == null)
                {
                    continue;
                }
                go.Attach(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Transform child in source._transform._children)
            {
                GameObject childCopy = CloneTree(child._gameObject, toRect, map, pairs);
                childCopy._transform._parent = transform;
                transform._children.Add(childCopy._transform);
            }
            return go;
        }

        /// <summary>Local placement of the whole tree; the clone's tree is already linked.</summary>
        private static void CopyTransforms(Transform from, Transform to)
        {
            to._localRotation = from._localRotation;
            to._localScale = from._localScale;
            if (from is RectTransform fromRect && to is RectTransform toRect)
            {
                toRect._anchorMin = fromRect._anchorMin;
                toRect._anchorMax = fromRect._anchorMax;
                toRect._pivot = fromRect._pivot;
                toRect._sizeDelta = fromRect._sizeDelta;
                toRect._anchoredPosition = fromRect._anchoredPosition;
                toRect._localPosition = fromRect._localPosition;
            }
            else
            {
                to.localPosition = from.localPosition;
            }
            for (int i = 0; i < from._children.Count && i < to._children.Count; i++)
            {
                CopyTransforms(from._children[i], to._children[i]);
            }
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            try
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
            }
            catch (Exception e)
            {
                Debug.LogError("Instantiate cannot clone " + original.GetType().Name + ": " + e.Message);
                return null;
            }
            CopyFields(original, copy, null, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields.Of(source.GetType()))
            {
                field.SetValue(target, CloneValue(field.GetValue(source), map, depth));
            }
        }

        /// <summary>
        /// Engine objects map to their clones (or stay shared); arrays, lists, [Serializable] classes
        /// and structs are copied deeply.
        /// </summary>
        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // Null stays null here; Unity's serializer keeps no null for strings, arrays, lists or
            // [Serializable] classes, so on a clone those come back empty or as a new instance.
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map != null && map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (SerializedFields.IsList(type))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CloneValue(item, map, depth + 1));
                }
                return copy;
            }
            if (!SerializedFields.IsSerializableType(type))
            {
                return value;
            }
            // The copy takes the value's own runtime type; Unity's serializer (without
            // SerializeReference) goes by the field's declared type, so a derived instance there
            // comes back as the base type.
            object result = type.IsValueType ? s_memberwiseClone.Invoke(value, null) : CreateRaw(type);
            if (result == null)
            {
                return null;
            }
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        private static object CreateRaw(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (TargetInvocationException e)
            {
                Messages.Report(e.InnerException ?? e);
                return null;
            }
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;
    }
}

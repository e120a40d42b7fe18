// Part of the engine stand-in: Instantiate's copy of a GameObject hierarchy, with serialized
// fields copied and references into the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Rebuilds a GameObject tree, or copies another object's serialized fields, and points
    /// references into the copied tree at their copies, as Unity's Instantiate does.
    /// </summary>
    internal static class Cloner
    {
        public static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is Component component)
            {
                Clone(component.gameObject, parent, placed, position, rotation, out var map);
                return (T)map[component];
            }
            if (original is GameObject go)
                return (T)(object)Clone(go, parent, placed, position, rotation, out _);
            var copy = (T)Create(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static object Create(Type type) => type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(type, true)
            : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        private static GameObject Clone(GameObject original, Transform parent, bool placed, Vector3 position, Quaternion rotation, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var root = Copy(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, pair.Value, map);
            var rootTransform = root.transform;
            if (parent != null)
                rootTransform.SetParent(parent, false);
            if (placed)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }
            root.isAsset = false;
            if (root.activeInHierarchy)
                EngineLoop.HierarchyActivationChanged(root, true);
            return root;
        }

        /// <summary>Builds the copy inactive to the engine (as an asset) so no message runs before every field is set.</summary>
        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.isAsset = true;
            if (!original.activeSelf)
                copy.SetActive(false);
            map[original] = copy;
            foreach (var c in original.components.Where(c => Object.IsAlive(c)))
            {
                if (c is Transform t)
                {
                    var transform = copy.transform.Replace(t.GetType());
                    transform.CopyFrom(t);
                    map[t] = transform;
                    continue;
                }
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                if (c is Behaviour b)
                    ((Behaviour)component).enabled = b.enabled;
                map[c] = component;
            }
            foreach (var child in original.transform.children)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.isAsset = false;
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(field))
                        field.SetValue(target, CopyValue(field.GetValue(source), map, field.GetValue(target)));
        }

        /// <summary>
        /// As the engine's serializer does for a new object: every serialized field left null gets
        /// an empty value (string, array, list, serializable class); object references stay null.
        /// </summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            for (var type = target.GetType(); depth < 8 && type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(field) && field.GetValue(target) == null)
                    {
                        var fieldType = field.FieldType;
                        object value = fieldType == typeof(string) ? ""
                            : fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0)
                            : fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(fieldType)
                            : !typeof(Object).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType.IsDefined(typeof(SerializableAttribute), false) ? Create(fieldType)
                            : null;
                        if (value == null)
                            continue;
                        field.SetValue(target, value);
                        if (!(value is string) && !(value is IList))
                            FillDefaults(value, depth + 1);
                    }
        }

        private static bool IsSerialized(FieldInfo field) =>
            (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly
            && !typeof(Delegate).IsAssignableFrom(field.FieldType);

        private static object CopyValue(object value, Dictionary<Object, Object> map, object fresh)
        {
            switch (value)
            {
                // A null field stays null in the copy, whereas Unity's serializer gives a null
                // string, array, list or serializable class an empty value when it instantiates.
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var copy) ? copy : obj;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map, null), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(CopyValue(item, map, null));
                    return newList;
            }
            var type = value.GetType();
            // Value types come back unchanged, so an Object reference held inside a serializable
            // struct keeps pointing at the original, where Unity points it at the copy.
            if (type.IsValueType)
                return value;
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                var newValue = Create(type);
                CopyFields(value, newValue, map);
                return newValue;
            }
            // Not serialized by the engine: the copy keeps what its own constructor made.
            return fresh;
        }
    }
}

// Stand-in for the Unity engine: Instantiate's copy of an object tree, its components and their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original as GameObject ?? (original as Component)?.owner;
            if ((object)sourceRoot == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            foreach (var source in ComponentSearch.Tree(sourceRoot.transform))
            {
                var sourceObject = source.owner;
                var target = new GameObject(sourceObject.name, true) { tag = sourceObject.tag, layer = sourceObject.layer };
                target.activeSelfValue = sourceObject.activeSelfValue;
                map[sourceObject] = target;
                map[source] = target.transform;
                var targetTransform = target.transform;
                targetTransform.localPosition = source.localPosition;
                targetTransform.localRotation = source.localRotation;
                targetTransform.localScale = source.localScale;
                if (source != sourceRoot.transform)
                {
                    targetTransform.parentTransform = (Transform)map[source.parentTransform];
                    targetTransform.parentTransform.children.Add(targetTransform);
                }
                foreach (var component in sourceObject.components)
                {
                    if (component is Transform) continue;
                    var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.owner = target;
                    target.components.Add(copy);
                    map[component] = copy;
                    pairs.Add(new KeyValuePair<Component, Component>(component, copy));
                }
            }
            foreach (var pair in pairs)
            {
                var behaviour = pair.Key as Behaviour;
                if ((object)behaviour != null) ((Behaviour)pair.Value).enabled = behaviour.enabled;
                for (var type = pair.Key.GetType(); !engineBases.Contains(type); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsNotSerialized && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            }
            var root = ((GameObject)map[sourceRoot]).transform;
            root.owner.name = sourceRoot.name + "(Clone)";
            if ((object)parent == null || worldPositionStays)
            {
                var source = sourceRoot.transform;
                root.localPosition = position ?? source.position;
                root.localRotation = rotation ?? source.rotation;
                root.localScale = source.lossyScale;
            }
            if ((object)parent != null)
            {
                root.SetParent(parent, worldPositionStays);
            }
            Engine.BringIntoScene(root);
            return map[original];
        }

        // References into the copied tree point at the copies; lists and arrays of them are copied too, and so is any list
        // (a serialized list is the copy's own, as an NGUI widget's event delegates are).
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var reference = value as Object;
            Object mapped;
            if ((object)reference != null) return map.TryGetValue(reference, out mapped) ? mapped : value;
            var array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other object, such as an instance of a serializable class, is passed through as
            // the same reference, so the original and the copy share it. Unity gives the copy its
            // own instance of a Serializable class field.
            return value;
        }
    }
}

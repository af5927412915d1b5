// Part of the UnityEngine stand-in (see README): what Object.Instantiate does, copying the way Unity's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject hierarchy (or the hierarchy of a component's object): every component, game script or one of
    /// Unity's own, gets its public and [SerializeField] fields copied (runtime state such as event listeners added in
    /// code or a renderer's property block is not). Every reference to an object, transform or component inside the
    /// original points at its clone; [Serializable] class values are copied. Unity's own data objects (not components)
    /// are copied whole.
    /// </summary>
    internal static class ObjectCloner
    {
        private const int MaxDepth = 7;

        private static readonly Assembly _engineAssembly = typeof(Object).Assembly;

        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool hasParent, bool worldPositionStays)
        {
            if (original is null || original.IsDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot is null)
            {
                Type type = original.GetType();
                Object copy = (Object)(HasDefaultConstructor(type) ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
                CopyAllFields(original, copy, type, new Dictionary<Object, Object>(), 0);
                copy.hideFlags = original.hideFlags;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject cloneRoot = CloneObject(sourceRoot, null, map, pairs);
            foreach ((Component source, Component clone) in pairs)
            {
                CopyComponent(source, clone, map);
            }

            cloneRoot.name = sourceRoot.name + "(Clone)";
            Transform sourceTransform = sourceRoot.transform;
            Transform cloneTransform = cloneRoot.transform;
            if (hasParent)
            {
                if (!(parent is null))
                {
                    cloneTransform.SetParentSilently(parent);
                }
                if (worldPositionStays)
                {
                    cloneTransform.position = sourceTransform.position;
                    cloneTransform.rotation = sourceTransform.rotation;
                }
            }
            else
            {
                cloneTransform.position = sourceTransform.position;
                cloneTransform.rotation = sourceTransform.rotation;
            }
            if (cloneRoot.activeInHierarchy)
            {
                cloneRoot.OnHierarchyActiveChanged(false);
            }
            return map[original];
        }

        /// <summary>Builds the object and its children with their components, without any message.</summary>
        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject clone = new GameObject(source.name, source.transform.GetType());
            clone.tag = source.tag;
            clone.SetActiveSilently(source.activeSelf);
            clone.transform.CopyLocalValuesFrom(source.transform);
            if (!(parent is null))
            {
                clone.transform.SetParentSilently(parent);
            }
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneObject(child.gameObject, clone.transform, map, pairs);
            }
            return clone;
        }

        private static void CopyComponent(Component source, Component clone, Dictionary<Object, Object> map)
        {
            if (source is Behaviour behaviour)
            {
                ((Behaviour)clone).EnabledField = behaviour.EnabledField;
            }
            clone.hideFlags = source.hideFlags;
            CopyAllFields(source, clone, source.GetType(), map, 0);
        }

        /// <summary>Copies the serialized fields of type and its bases (down to the engine's own object model).</summary>
        private static void CopyAllFields(object source, object clone, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(type))
            {
                bool engineField = field.DeclaringType.Assembly == _engineAssembly;
                object value = CopyValue(field.GetValue(source), field.FieldType, map, engineField, depth);
                field.SetValue(clone, value);
            }
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t.Assembly == _engineAssembly && !typeof(Component).IsAssignableFrom(t))
                    {
                        fields.Add(field);
                    }
                    else if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && IsSerializable(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            cached = fields.ToArray();
            _fields[type] = cached;
            return cached;
        }

        /// <summary>The field types Unity's serializer keeps.</summary>
        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            if (type.Assembly == _engineAssembly)
            {
                // Unity's own value types and data classes (curves, events); not its yield instructions.
                return !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                    && !typeof(YieldInstruction).IsAssignableFrom(type) && !typeof(CustomYieldInstruction).IsAssignableFrom(type);
            }
            return IsSerializableClass(type);
        }

        private static bool IsSerializableElement(Type type) =>
            !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(type);

        private static bool IsSerializableClass(Type type) =>
            type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsInterface && !type.IsGenericType
            && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");

        /// <summary>
        /// A copy of a field value: objects inside the original become their clones, arrays and lists are copied element
        /// by element, [Serializable] values (and, for stand-in fields, this assembly's classes) are copied field by field.
        /// </summary>
        private static object CopyValue(object value, Type declaredType, Dictionary<Object, Object> map, bool engineField, int depth)
        {
            if (value == null)
            {
                return engineField ? null : EmptyValue(declaredType, depth);
            }
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case string _:
                case Delegate _:
                    return value;
                case Array array:
                {
                    Type elementType = array.GetType().GetElementType();
                    Array copy = Array.CreateInstance(elementType, array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), elementType, map, engineField, depth), i);
                    }
                    return copy;
                }
            }
            // A copy keeps the value's own runtime type; without [SerializeReference], Unity's
            // serializer rebuilds a field holding a derived class as the field's declared type.
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, elementType, map, engineField, depth));
                }
                return list;
            }
            bool deepCopy = type.Assembly == _engineAssembly ? !type.IsValueType || HasReferenceFields(type) : IsSerializableClass(type);
            if (!deepCopy)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return engineField ? value : null;
            }
            object result = !engineField && HasDefaultConstructor(type) ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyAllFields(value, result, type, map, depth + 1);
            return result;
        }

        private static bool HasDefaultConstructor(Type type) =>
            !type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        private static bool HasReferenceFields(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.FieldType.IsPrimitive && !field.FieldType.IsEnum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>What Unity's serializer gives for a null: "" for strings, empty arrays and lists, new [Serializable] objects.</summary>
        private static object EmptyValue(Type declaredType, int depth)
        {
            if (declaredType == typeof(string))
            {
                return "";
            }
            if (declaredType.IsArray)
            {
                return Array.CreateInstance(declaredType.GetElementType(), 0);
            }
            if (declaredType.IsGenericType && declaredType.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(declaredType);
            }
            if (depth < MaxDepth && !declaredType.IsValueType && IsSerializableClass(declaredType))
            {
                return HasDefaultConstructor(declaredType)
                    ? Activator.CreateInstance(declaredType, true)
                    : RuntimeHelpers.GetUninitializedObject(declaredType);
            }
            return null;
        }
    }
}

// Stand-in for Unity's JsonUtility (see README): System.Text.Json over public fields and [SerializeField] private fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions _options = CreateOptions();

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), _options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, _options);
        }

        private static JsonSerializerOptions CreateOptions()
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(UseUnityFields);
            return new JsonSerializerOptions
            {
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
                TypeInfoResolver = resolver
            };
        }

        /// <summary>Members are Unity's serialized fields (base classes included), never properties.</summary>
        private static void UseUnityFields(JsonTypeInfo typeInfo)
        {
            // Dictionaries keep System.Text.Json's own handling, so a Dictionary field is written
            // here, although Unity's serializer skips it.
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }

            typeInfo.Properties.Clear();
            var hierarchy = new List<Type>();
            for (Type type = typeInfo.Type; type != null && type != typeof(object); type = type.BaseType)
            {
                hierarchy.Insert(0, type);
            }
            foreach (Type type in hierarchy)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field is kept whatever its type; Unity also drops a field whose class or
                    // struct lacks [Serializable].
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) ||
                        (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }

                    JsonPropertyInfo property = typeInfo.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    FieldInfo f = field;
                    property.Get = f.GetValue;
                    property.Set = f.SetValue;
                    typeInfo.Properties.Add(property);
                }
            }

            if (typeInfo.CreateObject == null && !typeInfo.Type.IsValueType &&
                typeInfo.Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                typeInfo.CreateObject = () => Activator.CreateInstance(typeInfo.Type, true);
            }
        }
    }
}

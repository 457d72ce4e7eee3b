// Stand-in for Unity's serialization as Instantiate uses it: which fields are copied into a clone,
// with references into the copied tree pointed at their copies; serialized arrays and lists are never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (sFields.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly);
                    if (serialized && Serializable(f.FieldType))
                        list.Add(f);
                }
            }
            return sFields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            // Structs count only when they are in the UnityEngine namespace, so a user struct
            // marked Serializable is skipped here, although Unity serializes it.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsClass && t.IsSerializable);
        }

        /// <summary>
        /// Only null arrays and lists are filled; a null field of a serializable class stays null
        /// here, whereas Unity's serializer gives it a new instance.
        /// </summary>
        internal static void FillCollections(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
                default:
                    Type t = value.GetType();
                    if (t.IsValueType || t == typeof(string))
                        return value;
                    object copy = Activator.CreateInstance(t, true);
                    Copy(value, copy, map);
                    return copy;
            }
        }
    }
}

// Stand-in for OdinSerializer.Utilities (the library's reflection helpers): decides which members of a
// type the serializer writes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace OdinSerializer.Utilities
{
    /// <summary>
    /// The members written for a type are its instance fields, never properties, base classes
    /// included:
    /// public fields, unless [NonSerialized];
    /// non-public fields of a [Serializable] type, unless [NonSerialized];
    /// [OdinSerialize] and [SerializeField] fields always, even when [NonSerialized].
    /// Read-only fields and delegates are never written.
    /// </summary>
    public static class SerializedMembers
    {
        static Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

        public static List<FieldInfo> Get(Type type)
        {
            lock (cache)
            {
                List<FieldInfo> fields;
                if (cache.TryGetValue(type, out fields))
                {
                    return fields;
                }

                fields = new List<FieldInfo>();
                HashSet<string> names = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (names.Contains(f.Name) || !IsSerialized(f))
                        {
                            continue;
                        }
                        names.Add(f.Name);
                        fields.Add(f);
                    }
                }
                cache[type] = fields;
                return fields;
            }
        }

        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            if (f.IsDefined(typeof(OdinSerializeAttribute), true) || f.IsDefined(typeof(UnityEngine.SerializeField), true))
            {
                return true;
            }
            if (f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.DeclaringType.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}

// Stand-in for OdinSerializer's formatter and serializer types that 002_OdinAOTSupport names: each
// writes and reads values of its type through SerializationUtility.
using System.Collections.Generic;

namespace OdinSerializer
{
    public abstract class BaseFormatter<T>
    {
        public byte[] Serialize(T value, DataFormat format)
        {
            return SerializationUtility.SerializeValue<T>(value, format);
        }

        public T Deserialize(byte[] bytes, DataFormat format)
        {
            return SerializationUtility.DeserializeValue<T>(bytes, format);
        }
    }

    public class ComplexTypeSerializer<T> : BaseFormatter<T> { }

    public class ReflectionFormatter<T> : BaseFormatter<T> { }

    public class SerializableFormatter<T> : BaseFormatter<T> { }

    public class PrimitiveArrayFormatter<T> : BaseFormatter<T[]> where T : struct { }

    public class ArrayFormatter<T> : BaseFormatter<T[]> { }

    public class ListFormatter<T> : BaseFormatter<List<T>> { }

    public class GenericCollectionFormatter<TCollection, TElement> : BaseFormatter<TCollection> where TCollection : ICollection<TElement>, new() { }

    public class DictionaryFormatter<TKey, TValue> : BaseFormatter<Dictionary<TKey, TValue>> { }

    public class DerivedDictionaryFormatter<TDictionary, TKey, TValue> : BaseFormatter<TDictionary> where TDictionary : Dictionary<TKey, TValue>, new() { }
}

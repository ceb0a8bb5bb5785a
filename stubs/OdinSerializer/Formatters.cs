// Stand-in for OdinSerializer's formatter and serializer types that OdinAOTSupport names. That
// file only makes one of each, so that ahead-of-time compilation keeps their code; saving goes
// through SerializationUtility, so they have no members.
using System.Collections.Generic;

namespace OdinSerializer
{
    public abstract class BaseFormatter<T>
    {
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

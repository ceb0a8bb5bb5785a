// Stand-in for OdinSerializer's OdinSerializeAttribute: marks a field that the serializer writes even
// when the engine's own serializer skips it ([NonSerialized], non-public).
using System;

namespace OdinSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }
}

// Stand-in for OdinSerializer's SerializationUtility and DataFormat: turns an object graph into bytes
// and back by handing on to Newtonsoft.Json, writing the fields Utilities/SerializedMembers.cs
// chooses, with shared references and cycles kept, and dictionaries keyed by
// numbers or strings.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OdinSerializer.Utilities;

namespace OdinSerializer
{
    /// <summary>
    /// JSON is UTF-8 text; Binary is the same text, gzip-compressed.
    /// </summary>
    public enum DataFormat
    {
        Binary = 0,
        JSON = 1,
    }

    public static class SerializationUtility
    {
        static JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
            Formatting = Formatting.None,
            MaxDepth = null,
        };

        public static byte[] SerializeValue<T>(T value, DataFormat format)
        {
            string text = JsonConvert.SerializeObject(value, typeof(T), settings);
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (format == DataFormat.Binary)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (GZipStream gz = new GZipStream(ms, CompressionLevel.Optimal))
                    {
                        gz.Write(bytes, 0, bytes.Length);
                    }
                    return ms.ToArray();
                }
            }
            return bytes;
        }

        /// <summary>
        /// Binary data must be gzip-compressed JSON, as SerializeValue writes it here; bytes in
        /// OdinSerializer's own binary format do not decode, since GZipStream rejects them.
        /// </summary>
        public static T DeserializeValue<T>(byte[] bytes, DataFormat format)
        {
            if (format == DataFormat.Binary)
            {
                using (MemoryStream src = new MemoryStream(bytes))
                using (GZipStream gz = new GZipStream(src, CompressionMode.Decompress))
                using (MemoryStream dst = new MemoryStream())
                {
                    gz.CopyTo(dst);
                    bytes = dst.ToArray();
                }
            }
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes), settings);
        }

        sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(SerializedMembers.Get(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Ignored = false;
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}

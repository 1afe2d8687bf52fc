// Stand-in for Sirenix.Serialization: values round-trip through JSON bytes that carry their type names.
using System.Text;
using Newtonsoft.Json;

namespace Sirenix.Serialization
{
    public enum DataFormat { Binary }

    public static class SerializationUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        /// <summary>
        /// Format is ignored: output is always JSON text, never Odin's binary encoding.
        /// </summary>
        public static byte[] SerializeValue<T>(T value, DataFormat format) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, typeof(T), settings));
        public static T DeserializeValue<T>(byte[] bytes, DataFormat format) => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes), settings);
    }
}

/*
 * Obsolete JSON serializer built on DataContractJsonSerializer, reading and writing UTF-8 text.
 * All instances share one settings object. That object writes dates in the round-trip "O" format,
 * which keeps full precision and the offset instead of using the serializer's default date form.
 */
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace CaldeDor.Serialization
{
    [System.Obsolete("Use JsonNetSerializer")]
    public class JsonSerializer : IDataContractSerializer
    {

        private static readonly DataContractJsonSerializerSettings _settings = new DataContractJsonSerializerSettings
        {
            DateTimeFormat = new System.Runtime.Serialization.DateTimeFormat("O")
        };

        public string Serialize<T>(T entity)
        {  
            //To Fix Date issue
            var serializer = new DataContractJsonSerializer(typeof(T), _settings);
            // A new serializer is built on each call from the shared settings. After writing, the
            // stream's bytes are decoded as UTF-8.
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, entity);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public T Deserialize<T>(string data)
        {
            //To Fix Date issue
            var serializer = new DataContractJsonSerializer(typeof(T), _settings);
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(data)))
            {
                // The cast throws when the object read from the data is not a T.
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}

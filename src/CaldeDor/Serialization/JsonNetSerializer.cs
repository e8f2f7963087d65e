/*
 * Serializes to and from JSON with Json.NET's JsonConvert, using its default settings.
 */
using Newtonsoft.Json;

namespace CaldeDor.Serialization
{
    public class JsonNetSerializer : IDataContractSerializer
    {
        public string Serialize<T>(T entity)
        {
            return JsonConvert.SerializeObject(entity);
        }

        public T Deserialize<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }
    }
}

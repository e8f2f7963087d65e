/*
 * Converts an entity of any type to a string and back.
 */
namespace CaldeDor.Serialization
{
    public interface IDataContractSerializer
    {
        string Serialize<T>(T entity);
        T Deserialize<T>(string data);
    }
}

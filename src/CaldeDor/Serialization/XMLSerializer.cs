/*
 * Serializes objects to XML strings and reads them back with DataContractSerializer, building a
 * new serializer for the requested type on each call.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace CaldeDor.Serialization
{
    public class XMLSerializer : IDataContractSerializer
    {
        public string Serialize<T>(T entity)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var sw = new StringWriter())
            {
                using (XmlTextWriter tw = new XmlTextWriter(sw))
                {
                    serializer.WriteObject(tw, entity);
                    return sw.ToString();
                }
            }
        }

        public T Deserialize<T>(string data)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var sr = new StringReader(data))
            {
                using (XmlTextReader tr = new XmlTextReader(sr))
                {
                    // DTDs are prohibited and no resolver is set. Input that contains a DTD
                    // throws, and no external resource is fetched while reading.
                    tr.DtdProcessing = DtdProcessing.Prohibit;
                    tr.XmlResolver = null;
                    return (T)serializer.ReadObject(tr);
                }
            }
        }
    }
}

/*
 * Deserializes an XML string into T. When deserialization fails it logs the XML and the exception
 * and returns null, for example on the empty string the web client returns after a failed request.
 */
using System.IO;
using System.Xml.Serialization;
using Telvonex.Core.Logging;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    internal static class XmlSerializerWrapper
    {
        public static T? Deserialize<T>(string xml) where T : class
        {
            using var stringReader = new StringReader(xml);
            using var xmlReader = System.Xml.XmlReader.Create(stringReader);

            try
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(xmlReader);
            }
            catch (System.Exception e)
            {
                Log.Error($"Invalid XML string {xml}. {e}");
                return null;
            }
        }
    }
}

using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Client.Common.Settings.Xml
{
    /// <summary>
    /// Dictionary that XmlSerializer can write and read: one Item element per entry, holding a Key and a
    /// Value element.
    /// </summary>
    public class XmlDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ItemElement = "Item";

        private const string KeyElement = "Key";

        private const string ValueElement = "Value";

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute(KeyElement));
            var valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute(ValueElement));

            var isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                reader.ReadStartElement(ItemElement);
                reader.MoveToContent();
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.MoveToContent();
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.MoveToContent();
                reader.ReadEndElement();
                reader.MoveToContent();

                this[key] = value;
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute(KeyElement));
            var valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute(ValueElement));
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            foreach (var entry in this)
            {
                writer.WriteStartElement(ItemElement);
                keySerializer.Serialize(writer, entry.Key, namespaces);
                valueSerializer.Serialize(writer, entry.Value, namespaces);
                writer.WriteEndElement();
            }
        }
    }
}

using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// An object of any data contract type carried as its type name and its serialized form, so
    /// one contract can pass objects of many types (server events).
    /// </summary>
    [DataContract]
    public sealed class Data
    {
        public Data()
        {
        }

        public Data(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            Type = value.GetType().FullName;
            AssemblyQualifiedType = value.GetType().AssemblyQualifiedName;
            Payload = Serialize(value);
        }

        /// <summary>
        /// Full name of the carried object's type.
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string AssemblyQualifiedType { get; set; }

        [DataMember]
        public string Payload { get; set; }

        /// <summary>
        /// Reads the carried object back as its own type, seen as <typeparamref name="T"/>.
        /// </summary>
        public T As<T>()
        {
            var type = System.Type.GetType(AssemblyQualifiedType, true);
            if (!typeof(T).IsAssignableFrom(type))
            {
                throw new InvalidCastException($"Data of type {Type} is not a {typeof(T).FullName}");
            }

            var serializer = new DataContractSerializer(type);
            using (var reader = new StringReader(Payload))
            using (var xml = System.Xml.XmlReader.Create(reader))
            {
                return (T)serializer.ReadObject(xml);
            }
        }

        private static string Serialize(object value)
        {
            var serializer = new DataContractSerializer(value.GetType());
            var text = new StringBuilder();
            using (var xml = System.Xml.XmlWriter.Create(text))
            {
                serializer.WriteObject(xml, value);
            }

            return text.ToString();
        }
    }
}

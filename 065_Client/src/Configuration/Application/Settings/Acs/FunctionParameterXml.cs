using System.Reflection;
using System.Xml.Serialization;

namespace Client.Configuration.Application.Settings.Acs
{
    /// <summary>
    /// Property names and the XmlElement names below define the stored XML, so renaming either
    /// breaks reading existing settings.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [XmlRoot("FunctionParameter")]
    public class FunctionParameterXml
    {
        [XmlElement("Id")]
        public int Id { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("FunctionId")]
        public int FunctionId { get; set; }

        /// <summary>
        /// The camera's server (a Guid string); absent in files written before it was stored.
        /// </summary>
        [XmlElement("ServerId")]
        public string ServerId { get; set; }
    }
}

/*
 * Gives the shared application settings base type an XML root element named ClientSettings,
 * without adding any members.
 */
namespace Client.Configuration.Application.Settings.Acm
{
    using System.Reflection;
    using System.Xml.Serialization;

    [Obfuscation(Exclude = true)]
    [XmlRoot("ClientSettings")]
    public class ClientSettingsXml : AppSettingsBase
    {
    }
}

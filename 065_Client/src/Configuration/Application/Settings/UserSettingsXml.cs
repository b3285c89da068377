/*
 * Serializes as the UserSettings root element and adds no members to AppSettingsBase.
 */
namespace Client.Configuration.Application.Settings
{
    using System.Reflection;
    using System.Xml.Serialization;

    [Obfuscation(Exclude = true)]
    [XmlRoot("UserSettings")]
    public class UserSettingsXml : AppSettingsBase
    {
    }
}

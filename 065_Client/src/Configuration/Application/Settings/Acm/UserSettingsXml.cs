/*
 * Converts user settings between the UserSettings object and a class that XmlSerializer reads and
 * writes under a root element named UserSettings. The static converter copies FilePath and Version
 * across in either direction.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Client.Configuration.Application.Settings.Acm
{
    [Obfuscation(Exclude = true)]
    [XmlRoot("UserSettings")]
    public class UserSettingsXml : AppSettingsBase
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while reading
        /// XML.
        /// </summary>
        public UserSettingsXml()
        {
        }
    }

    static class XmlDOConverter
    {
        internal static UserSettings ToUserSettings(UserSettingsXml source)
        {
            // Null input throws instead of producing an empty object. Only FilePath and Version
            // are copied.
            if (source == null) throw new ArgumentNullException("source");
            
            return new UserSettings
            {
                FilePath = source.FilePath,
                Version = source.Version
            };
        }

        internal static UserSettingsXml ToUserSettingsXml(UserSettings source)
        {
            if (source == null) throw new ArgumentNullException("source");

            return new UserSettingsXml
            {
                FilePath = source.FilePath,
                Version = source.Version
            };
        }
    }
}

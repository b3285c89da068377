using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Telvonex.Core.Logging;

namespace Client.Configuration.Application.Settings.Acs
{
    // The sole purpose of this class is to provide a place to put settings that are valid only while debugging.
    // Such as the injection of lag when communicating with the server.
    // The way this class works is that it will do nothing if debug mode is turned off, forcing all special settings in the XML file to be ignored.

    class SpecialSettings
    {
        /// <summary>
        /// Looked up next to the executing assembly, not in the working directory.
        /// </summary>
        private const string Settingsfile = "SpecialSettings.config";
        private static SpecialSettingsXml defaultSettings;

        private SpecialSettings()
        {
        }

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Reviewed.")]
        static SpecialSettings()
        {
            // Default always has a value, so callers get zero delays when the file is absent or
            // never loaded.
            defaultSettings = new SpecialSettingsXml();
        }

        public static SpecialSettingsXml Default
        {
            get { return defaultSettings; }
        }

        /// <summary>
        /// Conditional DEBUG removes calls to Load from release builds, so the file is ignored
        /// there.
        /// </summary>
        [Conditional("DEBUG")]
        static void Load()
        {
            try
            {
                // Load default settings.

                string settingsFile = GetSettingsFileName();

                if (File.Exists(settingsFile))
                {

                    using (XmlTextReader textReader = new XmlTextReader(settingsFile))
                    {
                        // DTDs are refused and no resolver is set, so the file cannot pull in
                        // external entities.
                        textReader.DtdProcessing = DtdProcessing.Prohibit;
                        textReader.XmlResolver = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(SpecialSettingsXml));
                        defaultSettings = (SpecialSettingsXml)serializer.Deserialize(textReader);
                        textReader.Close();
                    }
                }
            }
            catch (PathTooLongException ex)
            {
                Log.Debug("Failed to locate the special settings file, {0}.", ex);
            }
            catch (IOException ex)
            {
                Log.Debug("The special settings file failed to open, {0}.", ex);
            }
        }

        static string GetSettingsFileName()
        {
            string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(assemblyPath, Settingsfile);
        }
    }
}

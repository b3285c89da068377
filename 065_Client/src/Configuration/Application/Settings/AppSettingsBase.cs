/*
 * Base for settings classes that persist themselves as XML through XmlSerializer. Saving stamps
 * Version with the executing assembly's version before serializing. Loading deserializes the file
 * and restores FilePath, which is XmlIgnore'd and never written. It then calls the virtual Upgrade
 * hook when the stored version is missing or older than the assembly's. Save needs FilePath set
 * first, and Load sets it.
 */
namespace Client.Configuration.Application.Settings
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Xml.Serialization;

    using Telvonex.Core.Logging;

    [Serializable]
    public abstract class AppSettingsBase
    {
        [XmlIgnore]
        public string FilePath { get; set; }

        [XmlElement("Version")]
        public string Version { get; set; }

        protected AppSettingsBase()
        {
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(this.FilePath))
            {
                // Save has no path of its own to fall back on, so a settings object that was built
                // by hand rather than loaded must have FilePath assigned first.
                throw new InvalidOperationException("filePath not set.");
            }

            SaveAs(this.FilePath, this);
        }

        public virtual void Upgrade()
        {
            // override me
        }

        #region Static serialization

        private static string CurrentVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public static void SaveAs(string filePath, AppSettingsBase settings)
        {
            Log.Info("Saving settings file to: " + filePath);
            try
            {
                // FileMode.Create replaces any existing file instead of appending to it.
                using (var stream = File.Open(filePath, FileMode.Create))
                {
                    SaveAs(stream, settings);
                }

                Log.Info("dialog settings file stored");
            }
            catch (IOException ex)
            {
                Log.Error("Could not store settings file {0}", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error("Could not store settings file {0}", ex);
            }
        }

        public static void SaveAs(Stream stream, AppSettingsBase settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // This changes the passed object itself, so after saving its Version shows the running
            // assembly and no longer the version it was loaded with.
            settings.Version = CurrentVersion;
            var ser = new XmlSerializer(settings.GetType());
            ser.Serialize(stream, settings);
        }

        public static T Load<T>(string filePath) where T : AppSettingsBase
        {
            T settings = null;

            using (var stream = File.OpenRead(filePath))
            {
                settings = Load<T>(stream);
            }

            // The serializer skips FilePath, so it is set here from the path just read, which lets
            // a later Save write back to the same file.
            settings.FilePath = filePath;

            // A missing version, or one lower than the assembly's when compared component by
            // component, triggers Upgrade. A non-numeric stored string makes the Version
            // constructor throw. Upgrade's result is not saved here.
            if (settings.Version == null || new Version(settings.Version) < new Version(CurrentVersion))
            {
                settings.Upgrade();
            }

            return settings;
        }

        public static T Load<T>(Stream stream) where T : AppSettingsBase
        {
            var ser = new XmlSerializer(typeof(T));
            // The cast relies on the XML root matching T, and XmlSerializer throws when it does
            // not.
            return (T)ser.Deserialize(stream);
        }

        #endregion Static serialization
    }
}

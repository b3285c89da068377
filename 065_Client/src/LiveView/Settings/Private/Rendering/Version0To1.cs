using Telvonex.ClientCommunication.Prism;
using CA.Core.ApplicationSettings;
using System;
using System.IO;
using Telvonex.Core.Logging;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.LiveView.Settings.Private.Rendering
{
    /// <summary>
    /// Class that upgrades the Rendering setting file from VERSION0 to VERSION1.
    /// </summary>
    /// <seealso cref="SettingUpgradeBase" />
    class Version0To1 : SettingUpgradeBase
    {
        /// <summary>
        /// Path of the older settings file, built from the current file path with its file name
        /// replaced by RenderSettings and the directory and extension kept.
        /// </summary>
        private readonly string oldFilePath;

        /// <summary>
        /// Set only after a successful upgrade, so that CleanUp never deletes an old file whose
        /// contents were not carried over.
        /// </summary>
        private bool hasUpgraded;

        /// <summary>
        /// Initializes a new instance of the <see cref="Version0To1"/> class.
        /// </summary>
        public Version0To1()
        {
            // Only the file name part is swapped; if the same text also appears in the directory,
            // Replace changes it there too.
            var baseFilePath = ServiceLocator.Get<ILocations>().ClientSettingsFilePathCurrentVersion;
            string fileNameLink = Path.GetFileNameWithoutExtension(baseFilePath);
            oldFilePath = baseFilePath.Replace(fileNameLink, "RenderSettings");
        }

        /// <summary>
        /// Gets the version this upgrader is upgrading from.
        /// </summary>
        /// <value>
        /// From which version.
        /// </value>
        public override int From => 0;

        /// <summary>
        /// Gets the version this upgrader is upgrading to.
        /// </summary>
        /// <value>
        /// To which version.
        /// </value>
        public override int To => From + 1;

        /// <summary>
        /// Gets the settings type this upgrader is working with.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        public override Type SettingType => typeof(IRenderingClientSettings);

        /// <summary>
        /// Upgrades an element.
        /// </summary>
        /// <param name="element">Old element that needs upgrading.</param>
        /// <param name="rootElement">The root element.</param>
        /// <returns>
        /// The upgraded element.
        /// </returns>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // With no old file there is nothing to migrate, and null is returned.
            if (!File.Exists(oldFilePath))
            {
                return null;
            }
            
            try
            {
                var settingsDocument = XElement.Load(oldFilePath);
                // The new root takes AllowFrameDropping from the current root and the Settings
                // content from the old file.
                var upgradeRootElement = new XElement("Rendering");

                CopySubElement(upgradeRootElement, rootElement, nameof(IRenderingClientSettings.AllowFrameDropping));
                CopySubElement(upgradeRootElement, settingsDocument, "Settings");
                hasUpgraded = true;

                return upgradeRootElement;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A parse failure is only logged and gives null; hasUpgraded stays false, so the
                // old file is kept.
                Log.Warn("Unable to parse file {0} - {1}", oldFilePath, e);
            }

            return null;
        }

        /// <summary>
        /// Cleans up the settings file.
        /// </summary>
        public override void CleanUp()
        {
            try
            {
                if (!hasUpgraded || !File.Exists(oldFilePath))
                {
                    return;
                }

                // Deletion errors are logged and rethrown so the caller sees that cleanup failed.
                File.Delete(oldFilePath);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to delete file {0} - {1}", oldFilePath, e);
                throw;
            }
        }
    }
}

/*
 * Moves version 0 rendering settings into one Rendering element. In that version they were split
 * between a separate RenderSettings file beside the client settings file and an AllowFrameDropping
 * element in the client root. Upgrade builds the new element and records success, and CleanUp
 * deletes the old file only if that Upgrade succeeded.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Telvonex.ClientCommunication.Prism;
using CA.Core.ApplicationSettings;
using Client.Common.Settings;

namespace Client.Views.Settings.Private.Rendering
{
    /// <summary>
    /// Will upgrade the file Rendering.xml from version 0 to the next Render(version 1)
    /// </summary>
    internal class Version0To1 : SettingUpgradeBase
    {
        private readonly string oldFilePath;
        private bool hasUpgraded = false;

        public Version0To1()
        {
            // The old path swaps the file name for RenderSettings and keeps the folder and
            // extension, so Settings\Client.xml becomes Settings\RenderSettings.xml. Every
            // occurrence of the name in the path is replaced, including in folder names.
            var clientSettingsFilePathCurrentVersion = ServiceLocator.Get<ILocations>().ClientSettingsFilePathCurrentVersion;
            var fileName = Path.GetFileNameWithoutExtension(clientSettingsFilePathCurrentVersion);
            oldFilePath = clientSettingsFilePathCurrentVersion.Replace(fileName, "RenderSettings", StringComparison.Ordinal);
        }

        public override int From { get { return 0; } }

        public override int To { get { return 1; } }

        public override System.Type SettingType { get { return typeof(IRenderingClientSettings); } }

        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // A missing old file returns null without setting hasUpgraded, so CleanUp later
            // deletes nothing.
            if (!File.Exists(this.oldFilePath))
            {
                return null; /* No need to upgrade this version if the old file does not exist */
            }

            try
            {
                var oldRenderSettingsDocument = XElement.Load(oldFilePath);
                var newRenderSettingsDocument = new XElement("Rendering");
                CopySubElement(newRenderSettingsDocument, rootElement, "AllowFrameDropping");
                CopySubElement(newRenderSettingsDocument, oldRenderSettingsDocument, "Settings");
                hasUpgraded = true;
                return newRenderSettingsDocument;
            }
            catch (System.Exception ex) when (ex.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn("Unable to parse file {0} - {1}", this.oldFilePath, ex);
            }

            return null;
        }

        public override void CleanUp()
        {
            try
            {
                if (hasUpgraded && File.Exists(this.oldFilePath))
                {
                    File.Delete(this.oldFilePath);
                }
            }
            catch (System.Exception ex) when (ex.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn("Unable to delete file {0} - {1}", this.oldFilePath, ex);
                // Unlike in Upgrade, a failed delete is not swallowed: after logging, it
                // propagates to the caller.
                throw;
            }
        }
    }
}

/*
 * Adds a "General" section to a diagnostics configuration sheet, one name/value setting per fact
 * about the running client and its machine. Generate creates the section and appends rows in a
 * fixed order. The values come from the passed-in services, from static environment and culture
 * APIs, and from a device cache taken from the service locator, which must therefore be registered
 * before the call. Two helpers turn the playback buffer choice and the render tier into text.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using CA.Core.ConfigurationSheets;
using CA.Core.Nvr;
using CA.Core.OS;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Recording.StreamBuffer;

namespace Client.Application.DiagnosticsReport.Private.Process.XmlCreator
{
    /// <summary>
    /// This class will append the general information to a configuration sheet.
    /// The class is static so one has to pass the document as an argument
    /// to the method "Generate".
    /// </summary>
    internal static class GeneralXmlCreator
    {
        internal static void Generate(ConfigurationSheet document, 
            INvrDetectionService nvrDetectionService, 
            IDefaultBufferMethod defaultBufferMethod, IDotNetVersion dotNetVersion)
        {
            Parameter.RequiresNotNull(document);
            Log.Info("Adding general information to configuration sheet XML");
            
            ConfigurationSheetSection section = document.AddSection("General");

            section.AddSetting("Program Version", System.Windows.Forms.Application.ProductVersion);
            section.AddSetting("Protocol Version", new WindowsClientApi.Common.Versions.ProgramVersion().ProtocolVersion.ToString());
            section.AddSetting("Process", Environment.Is64BitProcess ? "64bit" : "32bit");
            section.AddSetting("Application Culture", CultureInfo.CurrentUICulture.ToString());
            section.AddSetting("DirectX Version", ConfigurationSheetUtilities.GetDirectXVersion());
            section.AddSetting(".NET CLR Version", dotNetVersion.GetInstalledVersion());
            section.AddSetting("Entry Assembly", System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            // The Bundle row appears only when a detection service is given and reports an NVR; a
            // null service just omits the row instead of failing.
            if (nvrDetectionService != null && nvrDetectionService.IsNvr)
            {
                section.AddSetting("Bundle", nvrDetectionService.Name);
            }
            section.AddSetting("Machine Name", Environment.MachineName);
            // The sv-SE culture's default format gives a sortable year-month-day, 24-hour
            // timestamp whatever the user's locale; the value is UTC but carries no zone marker.
            section.AddSetting("Generated UTC", DateTime.UtcNow.ToString(CultureInfo.GetCultureInfo("sv-SE")));
            section.AddSetting("Install Path", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            section.AddSetting("Operating System", SystemInformation.CurrentWindowsVersion);
            section.AddSetting("OS Culture", CultureInfo.InstalledUICulture.ToString());
            section.AddSetting("OS Version", Environment.OSVersion.Version.ToString());
            section.AddSetting("Is Part Of Domain", ConfigurationSheetUtilities.BoolToYesNo(SystemInformation.IsPartOfDomain));
            section.AddSetting("Render Capability Tier", GetRenderCapabilityTier());

            // Unlike the other services, the device cache is not passed in but resolved here, and
            // the row records how many devices it holds when the report is made.
            IDeviceCache cache = ServiceLocator.Get<IDeviceCache>();
            section.AddSetting("Number of Devices", cache.Devices.Count.ToString(CultureInfo.InvariantCulture));
            section.AddSetting("Playback Buffer Type", PlaybackBufferType(defaultBufferMethod));
        }

        private static string PlaybackBufferType(IDefaultBufferMethod defaultBufferMethod)
        {
            return defaultBufferMethod.IsUsingMemoryBuffer() ? "Buffer in memory" : "Buffer to disk";
        }

        private static string GetRenderCapabilityTier()
        {
            // A null tier is reported as the shared error value instead of an empty row; otherwise
            // the tier is formatted with the invariant culture so the row reads the same on every
            // machine.
            return SystemInformation.RenderCapabilityTier?.ToString(CultureInfo.InvariantCulture) ?? ConfigurationSheetUtilities.ErrorValue;
        }
    }
}

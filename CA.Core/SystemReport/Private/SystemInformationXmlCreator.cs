namespace CA.Core.SystemReport.Private
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using CA.Core.ConfigurationSheets;
    using CA.Core.OS;

    /// <summary>
    /// The program (entry assembly version, process width, install folder, culture, runtime) and the computer
    /// (name, operating system, its culture, domain membership).
    /// </summary>
    internal class SystemInformationXmlCreator : ISystemInformationXmlCreator
    {
        public ConfigurationSheetSection Generate(ConfigurationSheet document, string applicationCulture)
        {
            var entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var section = document.AddSection("General");
            section.AddSetting("Program Version", GetProductVersion(entryAssembly));
            section.AddSetting("Process", Environment.Is64BitProcess ? "64bit" : "32bit");
            section.AddSetting("Application Culture", applicationCulture);
            section.AddSetting(".NET Runtime", RuntimeInformation.FrameworkDescription);
            section.AddSetting("Entry Assembly", Process.GetCurrentProcess().ProcessName);
            section.AddSetting("Machine Name", Environment.MachineName);
            section.AddSetting("Install Path", Path.GetDirectoryName(entryAssembly.Location));
            section.AddSetting("Operating System", RuntimeInformation.OSDescription);
            section.AddSetting("OS Culture", CultureInfo.InstalledUICulture.ToString());
            section.AddSetting("OS Version", Environment.OSVersion.Version.ToString());
            section.AddSetting("Is Part Of Domain", ConfigurationSheetUtilities.BoolToYesNo(SystemInformation.IsPartOfDomain));
            return section;
        }

        private static string GetProductVersion(Assembly assembly)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion ?? ConfigurationSheetUtilities.NoneValue;
            }
            catch (Exception exception) when (exception is NotSupportedException || exception is ArgumentException || exception is FileNotFoundException)
            {
                return ConfigurationSheetUtilities.ErrorValue;
            }
        }
    }
}

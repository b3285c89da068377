/*
 * Supplies fixed product constants for a system report and looks up the installed version in the
 * machine-wide Windows Uninstall registry key. ProductName, RegistryApplicationValue and
 * ServiceName all return the same name constant. InstalledVersion walks each Uninstall subkey,
 * matches DisplayName by prefix and returns that entry's version text, or null.
 */
using System;
using Microsoft.Win32;
using SystemReport;

namespace AcmSystemReport.Product
{
    public class AcsProductInformation : IProductInformation
    {
        private const string AcsApplicationNameValue = "TELVONEX Camera Management";
        /// <summary>
        /// This is the name of the registry value that holds the version, not a version string.
        /// </summary>
        private const string AcsApplicationVersionValue = "DisplayVersion";
        private const string UninstallKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        public string DefaultReportPrefix
        {
            get { return "AcmSystemReport"; }
        }

        public string ProductName
        {
            get { return AcsApplicationNameValue; }
        }

        public string RegistryApplicationValue
        {
            get { return AcsApplicationNameValue; }
        }

        public string ServiceName
        {
            get { return AcsApplicationNameValue; }
        }

        public string DatabaseFilePath
        {
            get { return @"Telvonex Communications\TELVONEX Camera Management Server\acm.fdb"; }
        }

        public string ServerRegistryPath
        {
            get { return @"Software\Telvonex Communications\TELVONEX Camera Management Server"; }
        }

        public string InstalledVersion
        {
            get
            {
                using (RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(UninstallKeyPath))
                {
                    if (rootKey != null)
                    {
                        string[] subKeyNames = rootKey.GetSubKeyNames();
                        // Subkeys are checked in the order GetSubKeyNames returns them, and the
                        // first match wins.
                        foreach (string subKeyName in subKeyNames)
                        {
                            using (RegistryKey subKey = rootKey.OpenSubKey(subKeyName))
                            {
                                if (subKey != null)
                                {
                                    Object displayName = subKey.GetValue("DisplayName");
                                    // This is an ordinal, case-sensitive prefix test, so a
                                    // DisplayName such as the name followed by " Server" also
                                    // matches.
                                    if (displayName != null && displayName.ToString().StartsWith(AcsApplicationNameValue, StringComparison.Ordinal))
                                    {
                                        // The raw DisplayVersion text is returned without parsing.
                                        return subKey.GetValue(AcsApplicationVersionValue).ToString();
                                    }
                                }
                            }
                        }
                    }
                }

                // Null is returned when the Uninstall key cannot be opened or no entry matches.
                return null;
            }
        }
    }
}

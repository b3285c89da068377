/*
 * Supplies fixed product details to a system report through IProductInformation, and reads the
 * installed version from the machine's uninstall registry entries. Most properties return constant
 * strings, and the product name constant doubles as the registry value and the service name.
 * InstalledVersion opens the uninstall key under HKEY_LOCAL_MACHINE and walks its subkeys in the
 * order the registry returns them. It takes DisplayVersion from the first subkey whose DisplayName
 * starts with the product name.
 */
namespace AdmSystemReport.Product
{
    using System;
    using Microsoft.Win32;
    using SystemReport;

    public class AdmProductInformation : IProductInformation
    {
        /// <summary>
        /// Also the DisplayName prefix that InstalledVersion matches against.
        /// </summary>
        private const string AcsApplicationNameValue = "TELVONEX Device Manager";
        private const string AcsApplicationVersionValue = "DisplayVersion";
        private const string UninstallKeyPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

        public string DefaultReportPrefix
        {
            get { return "AdmSystemReport"; }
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
            get
            {
                return @"Telvonex Communications\TELVONEX Device Manager Server\ADM.FDB";
            }
        }

        public string ServerRegistryPath
        {
            get { return @"Software\Telvonex Communications\TELVONEX Device Manager Server"; }
        }

        public string InstalledVersion
        {
            get
            {
                // OpenSubKey returns null for a missing key, so that case falls through to the
                // final null return.
                using (var uninstallKey = Registry.LocalMachine.OpenSubKey(UninstallKeyPath))
                {
                    if (uninstallKey != null)
                    {
                        foreach (var subKeyName in uninstallKey.GetSubKeyNames())
                        {
                            using (var subKey = uninstallKey.OpenSubKey(subKeyName))
                            {
                                if (subKey != null)
                                {
                                    var displayName = subKey.GetValue("DisplayName");
                                    if (displayName != null)
                                    {
                                        // The ordinal prefix match is case-sensitive, and a
                                        // DisplayName made of the product name plus a suffix, such
                                        // as " Server", also matches.
                                        if (displayName.ToString().StartsWith(AcsApplicationNameValue, StringComparison.Ordinal))
                                        {
                                            var version = subKey.GetValue(AcsApplicationVersionValue);
                                            // A matching entry without DisplayVersion returns null
                                            // at once, and later subkeys are not searched.
                                            return version != null ? version.ToString() : null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached when no DisplayName matched or the uninstall key could not be opened.
                return null;
            }
        }
    }
}

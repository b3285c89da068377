/*
 * Resolves the folder and file paths the application reads and writes, building them from the
 * injected product information, the shared environment paths and the location of this assembly.
 * Release builds keep firmware under a per-machine server folder that has no version in its name,
 * while debug builds use the folder beside the assembly. Several getters create their folder each
 * time they are read. Some members throw NotSupportedException because the application has no such
 * feature.
 */
using System;
using System.IO;
using System.Reflection;
using CA.Core.ApplicationSettings;
using CA.Core.Environments;
using CA.Core.IO;
using CA.Core.Text.FormattingTools;

namespace AcmConfig.ApplicationSettings
{
    public class AcmLocations : ILocations
    {
        private const string LicenseAgreementFileName = "LicenseAgreement.rtf";
        private readonly IProductInformation productInformation;

        public AcmLocations(IProductInformation productInformation)
        {
            // Several getters read the company and product names later, so a null is rejected here
            // rather than surfacing as a NullReferenceException inside a path getter.
            if(productInformation == null)
            {
                throw new ArgumentNullException("productInformation");
            }

            this.productInformation = productInformation;
        }

        public string UnversionedServerApplicationPath
        {
            get
            {
                // For company "C" and product "P" this yields CommonApplicationDataPath\C\P
                // Server.
                var path = TelvonexEnvironment.CommonApplicationDataPath;
                path = Path.Combine(path, this.productInformation.CompanyName);
                var applicationDir = StringFormat.InvariantCulture("{0} {1}", this.productInformation.ProductName, "Server");
                path = Path.Combine(path, applicationDir);
                return path;
            }
        }

        public string FirmwareFilesFolderPath
        {
            get
            {
                // Build.IsDebug switches firmware between the installed data folder and the build
                // output folder, the same split AcmServerDefaultValues uses for the database.
                if(!Build.IsDebug)
                {
                    return Path.Combine(this.UnversionedServerApplicationPath, "FirmwareFiles");
                }

                return Path.Combine(this.ApplicationAssemblyDirectory, "FirmwareFiles");
            }
        }

        public string TelvonexPlayerFileName
        {
            get
            {
                throw new NotSupportedException("Application doesn't support FilePlayer.");
            }
        }

        /// <summary>
        /// The three debug log folders share the versioned DebugLogs parent and are not created
        /// here, unlike the settings folders below.
        /// </summary>
        public string ServerDebugLogFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(ProductDebugLogFolderPath, "Server");
            }
        }

        public string ClientDebugLogFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(ProductDebugLogFolderPath, "Client");
            }
        }

        public string InstallationDebugLogFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(ProductDebugLogFolderPath, "Installation");
            }
        }

        public string ComponentsPath
        {
            get
            {
                throw new NotSupportedException("Application doesn't support components.");
            }
        }

        public string UserDialogSettingsFolderPathCurrentVersion
        {
            get
            {
                var path = Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "DialogSettings");
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(path));
                return path;
            }
        }

        public string LicenseAgreementFilePath
        {
            get
            {
                return Path.Combine(this.ApplicationAssemblyDirectory, LicenseAgreementFileName);
            }
        }

        /// <summary>
        /// No code in this class assigns LicenseCertificateFolder or
        /// RenderSettingsFilePathCurrentVersion, so both read as null.
        /// </summary>
        public string LicenseCertificateFolder { get; }

        public string CurrentWinUserLocalSettingsFolderPath
        {
            get
            {
                // Created on first read, like the company and client folders in AcsLocations.
                var path = Path.Combine(PathUtilities.GetCurrentUserApplicationDataLocalSettings(), productInformation.CompanyName);
                var finalPath = Path.Combine(path, StringFormat.InvariantCulture("{0} {1}", productInformation.ProductName, "Client"));
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(finalPath));
                return finalPath;
            }
        }

        public string UserAppSettingsFolderPathCurrentVersion
        {
            get
            {
                var path = Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "UserSettings");
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(path));
                return path;
            }
        }

        public string ApplicationAssemblyDirectory
        {
            get
            {
                // Uses the assembly that contains this class, not the entry executable, so the
                // license file and the debug firmware folder follow wherever this assembly is
                // loaded from.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public string DatabaseMaintainerLogDirectory
        {
            get
            {
                // Built from fixed company and tool folder names rather than from
                // productInformation, so it does not change with the injected product.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telvonex Communications"), "TELVONEX Database Maintainer");
            }
        }

        public string ClientSettingsFilePathCurrentVersion
        {
            get
            {
                return Path.Combine(this.ClientSettingsFolderPathCurrentVersion, "ClientSettings.xml");
            }
        }

        public string HotkeySettingsFilePath
        {
            get
            {
                return Path.Combine(this.ClientSettingsFolderPathCurrentVersion, "HotkeySettings.xml");
            }
        }

        public string RenderSettingsFilePathCurrentVersion { get; private set; }

        public string ClientDialogSettingsFilePathCurrentVersion
        {
            get
            {
                return Path.Combine(this.ClientSettingsFolderPathCurrentVersion, "ClientDialogSettings.xml");
            }
        }

        /// <summary>
        /// The client settings, hotkey and dialog settings XML files sit directly in the versioned
        /// product data folder, which this getter does not create.
        /// </summary>
        public string ClientSettingsFolderPathCurrentVersion
        {
            get
            {
                return TelvonexEnvironment.VersionedProductDataPath;
            }
        }

        private static string ProductDebugLogFolderPath
        {
            get
            {
                return Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "DebugLogs");
            }
        }

        public string GetUserAppSettingsFilePathCurrentVersion(string id)
        {
            // For id "Main" this returns ...\UserSettings\Main.xml. Reading
            // UserAppSettingsFolderPathCurrentVersion also creates that folder if it is missing.
            var settingsFileName = StringFormat.CurrentCulture("{0}.xml", id);
            return Path.Combine(this.UserAppSettingsFolderPathCurrentVersion, settingsFileName);
        }

        public string GetUserDialogSettingsFilePathCurrentVersion(string id)
        {
            var settingsFileName = StringFormat.CurrentCulture("{0}.xml", id);
            return Path.Combine(this.UserDialogSettingsFolderPathCurrentVersion, settingsFileName);
        }
    }
}

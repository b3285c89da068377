/*
 * Resolves the folders and files the application uses: an unversioned server folder under common
 * application data, per-version product data folders for settings and debug logs, per-user local
 * settings folders, and the folder of the running assembly. Company name, product name and version
 * come from the injected product information and become folder names. Several getters create their
 * folder each time they are read, so a caller can write to the returned path at once. The many
 * members this application does not support throw NotSupportedException as soon as they are read.
 */
using System;
using System.IO;
using System.Net.Sockets;
using CA.Core.ApplicationSettings;
using CA.Core.Environments;
using CA.Core.IO;
using CA.Core.Text.FormattingTools;

namespace AcmConfig.ApplicationSettings
{
    public class AcmLocations : ILocations
    {
        /// <summary>
        /// File name only; LicenseAgreementFilePath joins it to the assembly folder, so the
        /// agreement is expected beside the binaries.
        /// </summary>
        private const string LicenseAgreementFileName = "LicenseAgreement.rtf";

        /// <summary>
        /// Source of the company name, product name and version that the server, client and
        /// versioned folder names are built from; never null after construction.
        /// </summary>
        private readonly IProductInformation productInformation;

        public AcmLocations(IProductInformation productInformation)
        {
            // Rejecting null here lets every getter use productInformation without its own check.
            if (productInformation == null)
            {
                throw new ArgumentNullException(nameof(productInformation));
            }

            this.productInformation = productInformation;
        }

        public string UnversionedServerApplicationPath
        {
            get
            {
                // Built as CommonApplicationData\<CompanyName>\<ProductName> Server; for example,
                // ProductName "X" gives "...\Telvonex Communications\X Server".
                var path = TelvonexEnvironment.CommonApplicationDataPath;
                path = Path.Combine(path, productInformation.CompanyName);
                var applicationFolderName =
                    StringFormat.InvariantCulture("{0} {1}", productInformation.ProductName, "Server");
                path = Path.Combine(path, applicationFolderName);
                return path;
            }
        }

        public string FirmwareFilesFolderPath
        {
            get
            {
                // Outside debug builds firmware is looked up under the unversioned server folder,
                // for example <CommonAppData>\<Company>\<Product> Server\FirmwareFiles; debug
                // builds look for FirmwareFiles next to the running assembly instead.
                if (!Build.IsDebug)
                {
                    return Path.Combine(UnversionedServerApplicationPath, "FirmwareFiles");
                }
                else
                {
                    return Path.Combine(ApplicationAssemblyDirectory, "FirmwareFiles");
                }
            }
        }

        /// <summary>
        /// Reading this or any other member that throws NotSupportedException fails immediately, so
        /// code holding an ILocations must not touch these members when this class is the
        /// implementation.
        /// </summary>
        public string TelvonexPlayerFileName => throw new NotSupportedException("Application doesn't support FilePlayer.");

        /// <summary>
        /// The three debug log folders share the versioned DebugLogs folder; for example, the
        /// server one is &lt;VersionedProductDataPath&gt;\DebugLogs\Server. None of them is created
        /// here.
        /// </summary>
        public string ServerDebugLogFolderPathCurrentVersion => Path.Combine(ProductDebugLogFolderPath, "Server");
        public string ClientDebugLogFolderPathCurrentVersion => Path.Combine(ProductDebugLogFolderPath, "Client");
        public string InstallationDebugLogFolderPathCurrentVersion => Path.Combine(ProductDebugLogFolderPath, "Installation");

        public string ComponentsPath => throw new NotSupportedException("Application doesn't support components.");

        public string UserDialogSettingsFolderPathCurrentVersion
        {
            get
            {
                var path = Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "DialogSettings");
                // The folder is created, if missing, on every read, and
                // GetUserDialogSettingsFilePathCurrentVersion reads it before forming a file name
                // inside it.
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(path));
                return path;
            }
        }
        public string LicenseAgreementFilePath => Path.Combine(ApplicationAssemblyDirectory, LicenseAgreementFileName);

        public string LicenseCertificateFolder { get; }

        public string CurrentWinUserLocalSettingsFolderPath
        {
            get
            {
                // Created on first read, like the company and client folders in AcsLocations.
                var path = Path.Combine(PathUtilities.GetCurrentUserApplicationDataLocalSettings(), productInformation.CompanyName);
                // The product name plus " Client" forms the folder name; for example, company "C"
                // and product "P" give <LocalSettings>\C\P Client.
                var finalPath = Path.Combine(path, StringFormat.InvariantCulture("{0} {1}", productInformation.ProductName, "Client"));
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(finalPath));
                return finalPath;
            }
        }

        public string CurrentWinUserLocalSettingsFolderPathWithVersionNumber
        {
            get
            {
                // Reading CurrentWinUserLocalSettingsFolderPath first creates the client folder,
                // and then the version folder is created beneath it; for example, version "4.2.0"
                // gives <LocalSettings>\C\P Client\4.2.0.
                var versionPath = Path.Combine(CurrentWinUserLocalSettingsFolderPath, productInformation.ProductVersion);
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(versionPath));
                return versionPath;
            }
        }

        /// <summary>
        /// The product data folder of the given version; empty or null gives the current version's folder.
        /// </summary>
        public string CustomVersionedProductDataPath(string versionString)
        {
            // For example, "3.1" gives <ProductDataPath>\3.1, while null or "" gives the current
            // versioned folder; nothing is created in either case.
            return string.IsNullOrEmpty(versionString) ? TelvonexEnvironment.VersionedProductDataPath : Path.Combine(TelvonexEnvironment.ProductDataPath, versionString);
        }

        public string UserAppSettingsFolderPathCurrentVersion
        {
            get
            {
                var path = Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "UserSettings");
                // Created if missing on every read; GetUserAppSettingsFilePathCurrentVersion
                // builds its file names inside this folder.
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(path));
                return path;
            }
        }

        public string ApplicationAssemblyDirectory
        {
            get
            {
                // Uses the location of the assembly that contains this class, not the entry
                // executable, so the result is this library's folder.
                return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
        }
        
        /// <summary>
        /// Built from the system's common application data folder plus two fixed folder names, not
        /// from productInformation or the environment helper, so it does not change with the
        /// product name or version.
        /// </summary>
        public string DatabaseMaintainerLogDirectory => Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telvonex Communications"), "TELVONEX Database Maintainer");

        /// <summary>
        /// Static because it depends only on the versioned product data folder; the server, client
        /// and installation debug log paths all extend it.
        /// </summary>
        private static string ProductDebugLogFolderPath => Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "DebugLogs");
        
        public string ClientSettingsFilePathCurrentVersion => Path.Combine(ClientSettingsFolderPathCurrentVersion, "ClientSettings.xml");

        public string HotkeySettingsFilePath => Path.Combine(ClientSettingsFolderPathCurrentVersion, "HotkeySettings.xml");

        public string RenderSettingsFilePathCurrentVersion { get; private set; }

        public string ClientDialogSettingsFilePathCurrentVersion => Path.Combine(ClientSettingsFolderPathCurrentVersion, "ClientDialogSettings.xml");
        
        /// <summary>
        /// The client settings folder is the versioned product data folder itself, so the client,
        /// hotkey and client dialog settings files sit directly in it and none of these getters
        /// creates a folder.
        /// </summary>
        public string ClientSettingsFolderPathCurrentVersion => TelvonexEnvironment.VersionedProductDataPath;

        public string GetUserAppSettingsFilePathCurrentVersion(string id)
        {
            // The id becomes the file name with .xml appended, formatted with the current culture;
            // for example, id "Layout" gives <VersionedProductDataPath>\UserSettings\Layout.xml.
            var relativeFilePath = StringFormat.CurrentCulture("{0}.xml", id);
            return Path.Combine(UserAppSettingsFolderPathCurrentVersion, relativeFilePath);
        }

        public string GetCoreUserAppSettingsFilePathCurrentVersion(string id)
        {
            // Unlike the other id-based getters, this method creates its CoreUserSettings folder
            // itself on every call, before adding <id>.xml.
            var path = Path.Combine(TelvonexEnvironment.VersionedProductDataPath, "CoreUserSettings");
            PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(path));
            return Path.Combine(path, StringFormat.CurrentCulture("{0}.xml", id));
        }

        public string GetUserDialogSettingsFilePathCurrentVersion(string id)
        {
            var relativeFilePath = StringFormat.CurrentCulture("{0}.xml", id);
            return Path.Combine(UserDialogSettingsFolderPathCurrentVersion, relativeFilePath);
        }

        public string ClientLogsFolderPathCurrentVersion => throw new NotSupportedException("Application doesn't support client logs.");
        public string ComponentInstalledFolderPath => throw new NotSupportedException("Application doesn't support components.");
        public string InstallationLogFolderPathCurrentVersion => throw new NotSupportedException("Application doesn't support installation logs.");
        public string Log4NetConfigPath => throw new NotSupportedException("Application doesn't support a log4net configuration path.");
        public string PostgreSqlDataPath => throw new NotSupportedException("Application doesn't support PostgreSQL.");
        public string PostgreSqlInstallationPath => throw new NotSupportedException("Application doesn't support PostgreSQL.");
        /// <summary>
        /// Both server paths reuse other members: the databases path is the unversioned server
        /// folder and the logs folder is the server debug log folder.
        /// </summary>
        public string ServerDatabasesFilePath => UnversionedServerApplicationPath;
        public string ServerLogsFolderPathCurrentVersion => ServerDebugLogFolderPathCurrentVersion;
        public string DatabaseConnectionInfoFilePath => throw new NotSupportedException("Application doesn't support a database connection info file.");
        public string ServiceControlLogsFolderPathCurrentVersion => throw new NotSupportedException("Application doesn't support service control.");
        /// <summary>The service control runs the system report program (AdmSystemReport.exe) from its own folder.</summary>
        public string SystemReportFilesPath => ApplicationAssemblyDirectory;
    }
}

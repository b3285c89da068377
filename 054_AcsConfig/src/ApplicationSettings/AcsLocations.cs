/*
 * Computes the folder and file paths the application uses from three roots supplied by
 * IDynamicPaths (installation, assembly and common data folders) plus the product's company name,
 * product name and version. Most data paths hang off CompanyDataPath, then ProductDataPath, then
 * its Core folder. GetDataPathForProduct and GetInstallPathForProduct build the per-product
 * folders and consult three switch tables to decide whether a product type lives under Core and
 * whether its folder name carries ProductVersion. Paths are recomputed on every read, and several
 * getters create their folder as a side effect. The optional overrides replace the data root and
 * the component installation folder.
 */
using System;
using System.Globalization;
using System.IO;

using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Environments;
using CA.Core.Extensions.System;
using CA.Core.FileSystem;
using CA.Core.Text.FormattingTools;

namespace AcsConfig.ApplicationSettings
{
    public class AcsLocations : ILocations
    {
        /// <summary>
        /// The three .xml names are joined to ClientSettingsFolderPathCurrentVersion, so each
        /// client version keeps its own copies.
        /// </summary>
        protected const string ClientSettings = "ClientSettings.xml";

        protected const string HotkeySettings = "HotkeySettings.xml";

        protected const string ClientDialogSettings = "ClientDialogSettings.xml";

        protected const string DialogSettings = "DialogSettings";

        /// <summary>
        /// UserSettings and CoreUserSettings are sibling folders under the running product's data
        /// folder, and each is created when its path is requested.
        /// </summary>
        protected const string UserSettings = "UserSettings";

        protected const string CoreUserSettings = "CoreUserSettings";

        /// <summary>
        /// Core appears both under ProductDataPath and under the installation path; IsCore decides
        /// which product types go beneath it.
        /// </summary>
        protected const string CoreFolder = "Core";

        protected const string ComponentsFolder = "Components";

        protected const string LogsFolder = "Logs";

        protected const string ConfigurationFolder = "Configuration";

        /// <summary>
        /// Source of the installation, assembly and common data roots; every getter reads it anew,
        /// so a changed value shows up on the next read.
        /// </summary>
        private readonly IDynamicPaths dynamicPaths;

        /// <summary>
        /// When non-null this replaces the common data root in CompanyDataPath and so moves every
        /// path derived from it. It does not move FirebirdInternalFilePath or Log4NetConfigPath,
        /// which read their roots directly.
        /// </summary>
        private readonly string dataFolderOverride;

        /// <summary>
        /// When non-null, ComponentInstallationPath returns it unchanged instead of
        /// AcsInstallationPath\Components.
        /// </summary>
        private readonly string componentInstallationFolderOverride;

        /// <summary>
        /// Only productInformation is checked here; null overrides mean the default roots are used.
        /// </summary>
        public AcsLocations(IProductInformation productInformation, IDynamicPaths dynamicPaths, string dataFolderOverride = null, string componentInstallationFolderOverride = null)
        {
            this.dynamicPaths = dynamicPaths;
            this.dataFolderOverride = dataFolderOverride;
            this.componentInstallationFolderOverride = componentInstallationFolderOverride;
            this.ProductInformation = productInformation ?? throw new ArgumentNullException(nameof(productInformation));
        }

        public virtual string UnversionedServerApplicationPath
        {
            get
            {
                // With ProductName P this gives CompanyDataPath\P Server; the name carries no
                // version, so the folder is the same for every ProductVersion.
                var productName = StringFormat.InvariantCulture("{0} {1}", this.ProductInformation.ProductName, "Server");
                return Path.Combine(this.CompanyDataPath, productName);
            }
        }

        /// <summary>
        /// The database files sit directly in the unversioned server folder, so their default paths
        /// do not change with ProductVersion.
        /// </summary>
        public virtual string ServerDatabasesFilePath
        {
            get { return this.UnversionedServerApplicationPath; }
        }

        /// <summary>
        /// Server data is not versioned, so this is ProductDataPath\Core\&lt;Server
        /// name&gt;\Configuration.
        /// </summary>
        public virtual string ServerConfigurationFolderPath
        {
            get { return Path.Combine(this.GetDataPathForProduct(TelvonexProductType.Server), ConfigurationFolder); }
        }

        /// <summary>The folder of the database connection info file: the server's configuration folder.</summary>
        public string DatabaseConnectionInfoFilePath => this.ServerConfigurationFolderPath;

        /// <summary>
        /// Of the three PostgreSQL paths, data goes under ProductDataPath\Core and binaries under
        /// the installation's Core folder. Logs sit in data\log below the data folder.
        /// </summary>
        public virtual string PostgreSqlDataPath
        {
            get { return Path.Combine(this.CoreProductDataPath, "PostgreSQL"); }
        }

        public virtual string PostgreSqlInstallationPath
        {
            get { return Path.Combine(this.AcsInstallationCorePath, "PostgreSQL"); }
        }

        public virtual string PostgreSqlLogPath
        {
            get { return Path.Combine(this.PostgreSqlDataPath, "data", "log"); }
        }

        /// <summary>
        /// Reads the data root straight from dynamicPaths, so neither dataFolderOverride nor the
        /// company name applies here.
        /// </summary>
        public string FirebirdInternalFilePath
        {
            get { return Path.Combine(this.dynamicPaths.ApplicationDataPath, "firebird"); }
        }

        /// <summary>
        /// Logs live in a Logs folder inside each product's data folder. Server and Service folders
        /// are unversioned, while Client and Installer folders carry ProductVersion, so their logs
        /// split by version.
        /// </summary>
        public virtual string ServiceControlLogsFolderPathCurrentVersion
        {
            get { return this.GetLogsFolderPathForProduct(TelvonexProductType.Service); }
        }

        public virtual string ServerLogsFolderPathCurrentVersion
        {
            get { return this.GetLogsFolderPathForProduct(TelvonexProductType.Server); }
        }

        /// <summary>
        /// The three debug log folders are the ordinary log folders for their product.
        /// </summary>
        public string ServerDebugLogFolderPathCurrentVersion => this.ServerLogsFolderPathCurrentVersion;

        public string ClientDebugLogFolderPathCurrentVersion => this.ClientLogsFolderPathCurrentVersion;

        public string InstallationDebugLogFolderPathCurrentVersion => this.InstallationLogFolderPathCurrentVersion;

        public virtual string ClientLogsFolderPathCurrentVersion
        {
            get { return this.GetLogsFolderPathForProduct(TelvonexProductType.Client); }
        }

        public string FirmwareFilesFolderPath
        {
            get { return Path.Combine(this.UnversionedServerApplicationPath, "FirmwareFiles"); }
        }

        public string InstallationLogFolderPathCurrentVersion
        {
            // Installer is the one product type outside Core, so its logs land under
            // ProductDataPath\<Installer name> <ProductVersion>\Logs.
            get { return this.GetLogsFolderPathForProduct(TelvonexProductType.Installer); }
        }

        public virtual string UserAppSettingsFolderPathCurrentVersion
        {
            get
            {
                // Uses the running product's type. TelvonexProductType.None, the
                // AcsProductInformation default, is in none of the switches and throws
                // ArgumentOutOfRangeException.
                var rootPath = Path.Combine(this.GetDataPathForProduct(this.ProductInformation.TelvonexProductType), UserSettings);
                // Each read creates the folder if it is absent, so callers can write into it
                // straight away.
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(rootPath));
                return rootPath;
            }
        }

        public string LicenseAgreementFilePath
        {
            // Returns a fixed web address, not a file system location.
            get { return "https://www.vanta.example/dam/public/permalink/228352/product-specific-terms-vanta-camera-station-pro-en-US_228352.pdf"; }
        }

        public string PrivatePrerecordedVideosDirectory
        {
            // Resolved beside the running assembly rather than under the data root.
            get { return Path.Combine(this.ApplicationAssemblyDirectory, "pre-recorded videos"); }
        }

        public string TelvonexPlayerFileName
        {
            get { return "VantaFilePlayer.exe"; }
        }

        public string ApplicationAssemblyDirectory
        {
            get { return this.dynamicPaths.ApplicationAssemblyPath; }
        }

        public string DatabaseMaintainerLogDirectory
        {
            get { return Path.Combine(this.CompanyDataPath, "VANTA Database Maintainer"); }
        }

        public virtual string ClientSettingsFilePathCurrentVersion
        {
            get { return Path.Combine(this.ClientSettingsFolderPathCurrentVersion, ClientSettings); }
        }

        public string HotkeySettingsFilePath
        {
            get { return Path.Combine(this.ClientSettingsFolderPathCurrentVersion, HotkeySettings); }
        }

        public string ClientDialogSettingsFilePathCurrentVersion
        {
            get { return Path.Combine(this.ClientSettingsFolderPathCurrentVersion, ClientDialogSettings); }
        }

        /// <summary>
        /// Client data is versioned, so this is ProductDataPath\Core\&lt;Client name&gt;
        /// &lt;ProductVersion&gt; and each version gets its own settings folder.
        /// </summary>
        public virtual string ClientSettingsFolderPathCurrentVersion
        {
            get { return this.GetDataPathForProduct(TelvonexProductType.Client); }
        }

        public virtual string ComponentFolderPath
        {
            // Components of the unversioned server folder, with an Installed subfolder;
            // ComponentDataPath is a different folder directly under ProductDataPath.
            get { return Path.Combine(this.UnversionedServerApplicationPath, ComponentsFolder); }
        }

        public virtual string ComponentInstalledFolderPath
        {
            get { return Path.Combine(this.ComponentFolderPath, "Installed"); }
        }

        public string DeviceTemplateDirectory
        {
            get
            {
                // Debug builds read the templates bundled next to the assembly; other builds read
                // them from the versioned server installation folder.
                if (Build.IsDebug)
                {
                    return Path.Combine(this.ApplicationAssemblyDirectory, "BundledTemplates\\DeviceTemplates");
                }

                return Path.Combine(this.ServerInstallationPath, "VANTA Camera Station Templates\\DeviceTemplates");
            }
        }

        public virtual string ComponentDataPath
        {
            get { return Path.Combine(this.ProductDataPath, ComponentsFolder); }
        }

        public virtual string ServerInstallationPath
        {
            // Server installations are versioned: AcsInstallationPath\Core\<Server name>
            // <ProductVersion>.
            get { return this.GetInstallPathForProduct(TelvonexProductType.Server); }
        }

        public string ProductDataPath
        {
            // With data root D, company C and product P this is D\C\P; Core and the per-product
            // folders are nested below it.
            get { return Path.Combine(this.CompanyDataPath, this.ProductInformation.ProductName); }
        }

        public string CurrentWinUserLocalSettingsFolderPathWithVersionNumber
        {
            get
            {
                // Appends ProductVersion to the per-user folder and creates it, so each version
                // has its own local settings.
                var versionPath = Path.Combine(this.CurrentWinUserLocalSettingsFolderPath, this.ProductInformation.ProductVersion);
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(versionPath));
                return versionPath;
            }
        }

        public string CurrentWinUserLocalSettingsFolderPath
        {
            get
            {
                // Built from the current user's local application data, not from dynamicPaths or
                // dataFolderOverride. The folder is named "<ProductName> Client" whatever the
                // running product type, and it is created on each read.
                var path = Path.Combine(PathUtilities.GetCurrentUserApplicationDataLocalSettings(), this.ProductInformation.CompanyName);
                var productName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", this.ProductInformation.ProductName, "Client");
                var finalPath = Path.Combine(path, productName);
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(finalPath));
                return finalPath;
            }
        }

        public virtual string ComponentInstallationPath
        {
            // The override replaces the whole path, so no Components folder is appended to it.
            get { return componentInstallationFolderOverride ?? Path.Combine(this.AcsInstallationPath, ComponentsFolder); }
        }

        public string Log4NetConfigPath
        {
            // Reads the common data folder directly, so dataFolderOverride does not move it; the
            // result is CommonApplicationData\<company>\<product>\Core\Protected.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), this.ProductInformation.CompanyName, this.ProductInformation.ProductName, CoreFolder, "Protected"); }
        }

        public virtual string ServiceControlFilesPath
        {
            get { return Path.Combine(this.AcsInstallationPath, CoreFolder, "Service Control"); }
        }

        public virtual string SystemReportFilesPath
        {
            // System reports share the service control folder under the installation's Core
            // folder.
            get { return this.ServiceControlFilesPath; }
        }

        protected IProductInformation ProductInformation { get; }

        protected string AcsInstallationPath
        {
            get { return this.dynamicPaths.InstallationPath; }
        }

        private string CompanyDataPath
        {
            // Root of most data paths; the override is used whenever it is non-null.
            get { return Path.Combine(dataFolderOverride ?? dynamicPaths.ApplicationDataPath, ProductInformation.CompanyName); }
        }

        private string CoreProductDataPath
        {
            get { return Path.Combine(ProductDataPath, CoreFolder); }
        }

        private string AcsInstallationCorePath
        {
            get { return Path.Combine(AcsInstallationPath, CoreFolder); }
        }

        public string GetUserAppSettingsFilePathCurrentVersion(string id)
        {
            // The id is used as the file name with .xml appended; reading the folder property
            // creates the folder first.
            var fileName = StringFormat.CurrentCulture("{0}.xml", id);
            return Path.Combine(this.UserAppSettingsFolderPathCurrentVersion, fileName);
        }

        public string GetCoreUserAppSettingsFilePathCurrentVersion(string id)
        {
            // Beside the UserSettings folder, in "CoreUserSettings"; getting the path also creates the folder.
            var rootPath = Path.Combine(this.GetDataPathForProduct(this.ProductInformation.TelvonexProductType), CoreUserSettings);
            PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(rootPath));
            return Path.Combine(rootPath, StringFormat.CurrentCulture("{0}.xml", id));
        }

        public string CustomVersionedProductDataPath(string versionString)
        {
            // A non-empty versionString replaces ProductVersion for every product type, even
            // unversioned ones; null or empty falls back to the normal rule in
            // GetDataPathForProduct.
            return GetDataPathForProduct(this.ProductInformation.TelvonexProductType, versionString);
        }

        private static string GetProductName(TelvonexProductType productType)
        {
            // Falls back to the enum member name when the value carries no description.
            var description = productType.GetDescription();
            return string.IsNullOrEmpty(description) ? productType.ToString() : description;
        }

        private string GetDataPathForProduct(TelvonexProductType telvonexProductType, string fileVersion = null)
        {
            // Only Installer sits outside the Core folder. An TelvonexProductType value that none of
            // the switches list throws ArgumentOutOfRangeException.
            var corePath = IsCore(telvonexProductType) ? this.CoreProductDataPath : this.ProductDataPath;

            // A version passed by the caller wins; otherwise only Client and Installer take
            // ProductVersion.
            if (string.IsNullOrEmpty(fileVersion) && IsDataPathVersioned(telvonexProductType))
            {
                fileVersion = this.ProductInformation.ProductVersion;
            }
            
            // For example, Client with ProductVersion V yields "<Client name> V" under Core, while
            // Server yields "<Server name>" alone.
            var productName = string.IsNullOrEmpty(fileVersion) ? GetProductName(telvonexProductType) : GetProductName(telvonexProductType) + " " + fileVersion;

            return Path.Combine(corePath, productName);
        }

        private string GetInstallPathForProduct(TelvonexProductType telvonexProductType)
        {
            string productName;
            // Same Core rule as for data paths, applied to AcsInstallationPath instead.
            var corePath = IsCore(telvonexProductType) ? this.AcsInstallationCorePath : this.AcsInstallationPath;

            // The version here follows IsInstallationPathVersioned and has no caller override:
            // Server and Client get ProductVersion, the others do not.
            if (IsInstallationPathVersioned(telvonexProductType))
            {
                productName = GetProductName(telvonexProductType) + " " + this.ProductInformation.ProductVersion;
            }
            else
            {
                productName = GetProductName(telvonexProductType);
            }

            return Path.Combine(corePath, productName);
        }

        /// <summary>
        /// Together with the two tables below, this gives the following rules. Server is under
        /// Core, with unversioned data and a versioned installation. Client is under Core, with
        /// both versioned. Service and ReqWinRt are under Core, with neither versioned. Installer
        /// is outside Core, with versioned data and an unversioned installation. A new enum value
        /// must be listed in all three, or path lookups for it throw.
        /// </summary>
        private static bool IsCore(TelvonexProductType telvonexProductType)
        {
            switch (telvonexProductType)
            {
                case TelvonexProductType.Server:
                case TelvonexProductType.Client:
                case TelvonexProductType.Service:
                case TelvonexProductType.ReqWinRt:
                    return true;
                case TelvonexProductType.Installer:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException(nameof(telvonexProductType), telvonexProductType, null);
            }
        }

        private static bool IsDataPathVersioned(TelvonexProductType telvonexProductType)
        {
            switch (telvonexProductType)
            {
                case TelvonexProductType.Client:
                case TelvonexProductType.Installer:
                    return true;
                case TelvonexProductType.Server:
                case TelvonexProductType.Service:
                case TelvonexProductType.ReqWinRt:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException(nameof(telvonexProductType), telvonexProductType, null);
            }
        }

        private static bool IsInstallationPathVersioned(TelvonexProductType telvonexProductType)
        {
            switch (telvonexProductType)
            {
                case TelvonexProductType.Server:
                case TelvonexProductType.Client:
                    return true;
                case TelvonexProductType.Installer:
                case TelvonexProductType.Service:
                case TelvonexProductType.ReqWinRt:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException(nameof(telvonexProductType), telvonexProductType, null);
            }
        }

        private string GetLogsFolderPathForProduct(TelvonexProductType telvonexProductType)
        {
            // The Logs folder sits inside the product's data folder, so it inherits that folder's
            // Core and version rules.
            return Path.Combine(this.GetDataPathForProduct(telvonexProductType), LogsFolder);
        }
    }
}

/*
 * Resolves the application's folder layout to a "runtime" tree beside the repository's "src"
 * folder instead of the installed locations that AcsLocations provides. The constructor asserts a
 * debug build and fixes the runtime root once; every overridden path then combines that root,
 * CoreFolder and the constants below. Many paths chain off one another, so changing
 * UnversionedServerApplicationPath or ClientSettingsFolderPathCurrentVersion moves all paths built
 * from them.
 */
namespace AcsConfig.DebugConfiguration
{
    using Telvonex.Core.Contracts;

    using System;
    using System.IO;

    using AcsConfig.ApplicationSettings;

    using CA.Core;
    using CA.Core.ApplicationSettings;
    using CA.Core.IO;

    /// <summary>
    /// Locations in the context of the application being in DEBUG mode.
    /// </summary>
    /// <remarks>
    /// Should only be used from within ConfigurationTool when compiled with Debug configuration
    /// <para>
    /// THIS CLASS IS ONLY FOR DEVELOPERS WORKING DIRECTLY IN THE REPO. THE RUNTIME DIRECTORY THIS CLASS POINTS TO WILL NOT EXIST IN AN INSTALLATION! 
    /// </para>
    /// </remarks>
    public class AcsDebugLocations : AcsLocations
    {
        private const string Runtime = "runtime";
        private const string Components = "Components";
        private const string Installed = "Installed";
        private const string ProgramFilesComponents = "ProgramFiles_Components";
        private const string Server = nameof(Server);
        private const string Databases = nameof(Databases);
        private const string Client = nameof(Client);
        private const string ServiceControl = "Service Control";
        private const string Src = "src";

        private readonly string runtimeFullPath;
        private readonly string versionedClient;

        public AcsDebugLocations(IProductInformation productInformation, IDynamicPaths dynamicPaths)
            : base(productInformation, dynamicPaths)
        {
            Asserter.Requires(Build.IsDebug);
            // The runtime root is computed once here and reused by every path getter.
            this.runtimeFullPath = SetRuntimePath(); // Before versionedClient.
            this.versionedClient = $"{Client} {productInformation.FileVersion}";
        }

        public override string UnversionedServerApplicationPath
        {
            // Server logs, databases and component folders are all built from this path.
            get { return Path.Combine(this.runtimeFullPath, CoreFolder, Server); }
        }

        public override string ServerDatabasesFilePath
        {
            get
            {
                return Path.Combine(UnversionedServerApplicationPath, Databases);
            }
        }

        public override string ServiceControlLogsFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(runtimeFullPath, CoreFolder, ServiceControl, LogsFolder);
            }
        }

        public override string ClientSettingsFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(runtimeFullPath, CoreFolder, versionedClient);
            }
        }

        public override string ClientLogsFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(ClientSettingsFolderPathCurrentVersion, LogsFolder);
            }
        }

        public override string UserAppSettingsFolderPathCurrentVersion
        {
            get
            {
                var path = Path.Combine(ClientSettingsFolderPathCurrentVersion, UserSettings);
                // Reading this property creates the folder on disk if it is missing, so even a
                // read has a side effect.
                new DirectoryInfo(path).CreateDirectoryIfMissing();
                return path;
            }
        }

        public override string ServerLogsFolderPathCurrentVersion
        {
            get
            {
                return Path.Combine(UnversionedServerApplicationPath, LogsFolder);
            }
        }

        public override string ComponentFolderPath
        {
            get
            {
                return Path.Combine(UnversionedServerApplicationPath, Components);
            }
        }

        public override string ComponentInstalledFolderPath
        {
            get
            {
                return Path.Combine(ComponentFolderPath, Installed);
            }
        }

        /// <summary>
        /// Sits directly under the runtime root, apart from the Components folder under the server
        /// path.
        /// </summary>
        public override string ComponentInstallationPath
        {
            get
            {
                return Path.Combine(runtimeFullPath, ProgramFilesComponents);
            }
        }

        /// <summary>
        /// Sits directly under the runtime root, apart from the Components folder under the server
        /// path.
        /// </summary>
        public override string ComponentDataPath
        {
            get
            {
                return Path.Combine(runtimeFullPath, Components);
            }
        }

        private string SetRuntimePath()
        {
            // Matches the last "src" anywhere in the path, ignoring case. For example,
            // "C:\repo\src\Tool\bin" gives "C:\repo\runtime". If there is no match, the index is
            // -1 and Substring throws ArgumentOutOfRangeException, which stops construction.
            var srcIndex = ApplicationAssemblyDirectory.LastIndexOf(Src, StringComparison.InvariantCultureIgnoreCase);
            return Path.Combine(ApplicationAssemblyDirectory.Substring(0, srcIndex), Runtime);
        }
    }
}

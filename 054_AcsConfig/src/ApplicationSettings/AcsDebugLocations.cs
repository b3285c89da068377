/*
 * Maps data, settings, log, component and PostgreSQL locations onto folders of a source checkout
 * for debug runs, overriding the AcsLocations paths. The constructor fixes the roots. Data goes
 * under customDataPath or, when that is null, under repositoryPath/runtime. Component installs go
 * under customComponentInstallationPath or runtime/ProgramFiles_Components. Most other properties
 * are recomputed on every read by joining those roots with folder names. Construction fails with
 * DirectoryNotFoundException when no system report build output is found, so that project has to
 * be built first.
 */
using Telvonex.Core.Extensions;
using Telvonex.Core.Text;
using CA.Core.ApplicationSettings;
using CA.Core.Environments;
using CA.Core.FileSystem;

namespace AcsConfig.ApplicationSettings
{
    public class AcsDebugLocations : AcsLocations
    {
        private const string Components = nameof(Components);
        private const string Installed = nameof(Installed);
        private const string ProgramFilesComponents = "ProgramFiles_Components";
        private const string Server = nameof(Server);
        private const string Databases = nameof(Databases);
        private const string Client = nameof(Client);
        private const string ServiceControl = "Service Control";
        private const string Runtime = "runtime";
        private const string PostgreSql = nameof(PostgreSql);

        private readonly string dataRuntimePath;
        private readonly string versionedClient;
        /// <summary>
        /// Relative hop from the runtime folder:
        /// repository\runtime\..\src\AcsSystemReport\bin\Debug resolves to
        /// repository\src\AcsSystemReport\bin\Debug.
        /// </summary>
        private readonly string pathToAcsSystemReportFromRuntime = Path.Combine("..", "src", "AcsSystemReport", "bin", "Debug");

        public AcsDebugLocations(IProductInformation productInformation,
            IDynamicPaths dynamicPaths,
            string customDataPath,
            string customComponentInstallationPath,
            string repositoryPath)
                : base(productInformation, dynamicPaths)
        {
            Build.IsDebug.Requires();
            string repositoryRuntimePath = Path.Combine(repositoryPath, Runtime);

            // Only null selects the default; an empty customDataPath is kept, and Path.Combine
            // then yields paths relative to the working directory.
            dataRuntimePath = customDataPath ?? repositoryRuntimePath;
            ComponentInstallationPath = customComponentInstallationPath ?? GetDebugComponentPath(repositoryRuntimePath);
            // Computed eagerly, so a missing build output makes the constructor throw instead of a
            // later property read.
            SystemReportFilesPath = GetSystemReportBuildPath(repositoryRuntimePath);

            // Example: a product version of 2.1 gives a folder named "Client 2.1", so each version
            // keeps its own client settings and logs.
            versionedClient = "Client " + productInformation.ProductVersion;
        }

        // Settings folder
        public override string UnversionedServerApplicationPath => Path.Combine(dataRuntimePath, CoreFolder, Server);
        public override string ServerDatabasesFilePath => Path.Combine(UnversionedServerApplicationPath, Databases);
        public override string ServerConfigurationFolderPath => Path.Combine(UnversionedServerApplicationPath, ConfigurationFolder);
        public override string ServiceControlLogsFolderPathCurrentVersion => Path.Combine(dataRuntimePath, CoreFolder, ServiceControl, LogsFolder);
        public override string ClientSettingsFolderPathCurrentVersion => Path.Combine(dataRuntimePath, CoreFolder, versionedClient);
        public override string ClientLogsFolderPathCurrentVersion => Path.Combine(ClientSettingsFolderPathCurrentVersion, LogsFolder);
        public override string UserAppSettingsFolderPathCurrentVersion
        {
            get
            {
                // Each read recomputes the path and touches the file system through the creation
                // call below.
                var userAppSettingsPath = Path.Combine(ClientSettingsFolderPathCurrentVersion, UserSettings);

                // In debug mode creation of missing item is ok
                new DirectoryInfo(userAppSettingsPath).CreateDirectoryIfMissing();

                return userAppSettingsPath;
            }
        }
        public override string ServerLogsFolderPathCurrentVersion => Path.Combine(UnversionedServerApplicationPath, LogsFolder);

        // Components folder
        public override string ComponentFolderPath => Path.Combine(UnversionedServerApplicationPath, Components);
        public override string ComponentInstalledFolderPath => Path.Combine(ComponentFolderPath, Installed);
        public override string ComponentInstallationPath { get; }
        public override string ComponentDataPath => Path.Combine(dataRuntimePath, Components);

        public override string PostgreSqlDataPath => Path.Combine(dataRuntimePath, CoreFolder, PostgreSql);
        /// <summary>
        /// GetFullPath turns the combined path into an absolute one, resolving any .. segments
        /// against the assembly directory.
        /// </summary>
        public override string PostgreSqlInstallationPath => Path.GetFullPath(Path.Combine(ApplicationAssemblyDirectory, PostgreSql));

        /// <summary>
        /// Points at the running process's base directory, so the server is located wherever the
        /// debug build runs from.
        /// </summary>
        public override string ServerInstallationPath => AppDomain.CurrentDomain.BaseDirectory;

        // System report archiver needs debug output files
        public override string SystemReportFilesPath { get; }

        private string GetDebugComponentPath(string repositoryRuntimePath)
        {
            return Path.Combine(repositoryRuntimePath, ProgramFilesComponents);
        }

        private string GetSystemReportBuildPath(string repositoryRuntimePath)
        {
            // Locating bin directory artifacts in a Debug build.

            string pathToSystemReport = Path.Combine(repositoryRuntimePath, pathToAcsSystemReportFromRuntime);

            // See if it exists.
            DirectoryInfo dir = new DirectoryInfo(pathToSystemReport);
            // Takes whichever subdirectory GetDirectories lists first, so with several subfolders
            // under bin\Debug the pick depends on listing order. A missing Debug folder and an
            // empty one both end in the exception below.
            DirectoryInfo systemReportLocation = dir.Exists ? dir.GetDirectories().FirstOrDefault() : null;

            if (systemReportLocation is not null)
            {
                return systemReportLocation.FullName;
            }

            throw new DirectoryNotFoundException(Txt.I($"Failed to locate the SystemReport build directory at '{pathToSystemReport}'"));
        }
    }
}

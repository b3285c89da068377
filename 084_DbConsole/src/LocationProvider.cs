/*
 * Resolves the folders the console uses for its logs, its log configuration, PostgreSQL data and
 * PostgreSQL binaries. Debug builds use a source-repository layout, and other builds use
 * CommonApplicationData or the installation folder. The base folders come from static Lazy values
 * that walk up from the process directory, so a failed lookup throws only when a property that
 * needs it is first read. Because Lazy caches exceptions from its factory by default, that failure
 * is rethrown on every later read instead of being retried.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

using DatabaseManagement.Configuration;
using DatabaseManagement.RuntimeEnvironment;

namespace DbConsole;

[SingleInstance]
internal class LocationProvider : IDbConsoleLocationProvider, IPostgreSqlDataLocationProvider, IPostgreSqlInstallationLocationProvider
{
    private const string InstallFolder_PribeVo = "Northwind Camera Station";
    private const string InstallFolder_Core = "Core";
    private const string InstallFolder_PostgreSql = "PostgreSQL";

    private const string DataFolder_CalmeLixmunications = "Northwind Systems";
    private const string DataFolder_PribeVo = "Northwind Camera Station";
    private const string DataFolder_Core = "Core";
    private const string DataFolder_Protected = "Protected";
    private const string DataFolder_PostgreSql = "PostgreSQL";
    private const string DataFolder_DbConsole = "DbConsole";
    private const string DataFolder_Logs = "Logs";
    private const string DataFolder_Tools = "Tools";

    private const string RepositorySrcFolder_Src = "src";
    private const string RepositorySrcFolder_AcsService = "AcsService";
    private const string RepositorySrcFolder_Bin = "bin";
    private const string RepositorySrcFolder_Debug = "Debug";
    private const string RepositorySrcFolder_Net8 = "net8";
    private const string RepositorySrcFolder_PostgreSql = "PostgreSQL";

    private const string RepositoryRuntimeFolder_Runtime = "runtime";
    private const string RepositoryRuntimeFolder_Core = "Core";
    private const string RepositoryRuntimeFolder_PostgreSql = "PostgreSQL";
    private const string RepositoryRuntimeFolder_DbConsole = "DbConsole";
    private const string RepositoryRuntimeFolder_Logs = "Logs";
    private const string RepositoryRuntimeFolder_Tools = "Tools";

    /// <summary>
    /// AppContext.BaseDirectory normally ends with a separator, so GetDirectoryName only strips it,
    /// e.g. "C:\App\bin\" becomes "C:\App\bin".
    /// </summary>
    private static readonly Lazy<string> ProcessDirectoryPath = new(
        () => Path.GetDirectoryName(AppContext.BaseDirectory) ?? throw new InvalidOperationException("Failed to acquire application directory"));

    /// <summary>
    /// Uses the nearest ancestor of the process folder (or that folder itself) whose name equals
    /// the install folder name, and returns that folder rather than its parent.
    /// </summary>
    private static readonly Lazy<string> AcsInstallPath = new(
        () => TryFindPathTo(ProcessDirectoryPath.Value, InstallFolder_PribeVo, out var installPath)
            ? installPath!
            : throw new InvalidOperationException("Failed to locate the Northwind Camera Station installation directory"));

    /// <summary>
    /// Finds the nearest ancestor named "src" and returns its parent, e.g. a process in
    /// "D:\repo\src\DbConsole\bin" gives "D:\repo".
    /// </summary>
    private static readonly Lazy<string> RepositoryRootPath = new(
        () => TryFindPathTo(ProcessDirectoryPath.Value, RepositorySrcFolder_Src, out var repositoryRoot, true)
            ? repositoryRoot!
            : throw new InvalidOperationException("Failed to locate the repository root directory"));

    private static readonly Lazy<string> AcsServiceBuildPath = new(
        () =>
        {
            // Looks in src\AcsService\bin\Debug under the repository root and takes the first
            // subfolder returned whose name starts with "net8".
            var acsBuildSearch = new DirectoryInfo(Path.Combine(RepositoryRootPath.Value, RepositorySrcFolder_Src, RepositorySrcFolder_AcsService, RepositorySrcFolder_Bin, RepositorySrcFolder_Debug));

            var buildDir = acsBuildSearch.Exists
                ? acsBuildSearch.GetDirectories("net8*").FirstOrDefault()
                : null;

            // The pattern matching on Exists also rejects null, which covers both a missing Debug
            // folder and a Debug folder with no matching subfolder.
            return buildDir is { Exists: true }
                ? buildDir.FullName
                : throw new InvalidOperationException("Failed to locate the AcsService build directory");
        });

    public string DbConsoleLogsPath =>
        Build.IsDebug
            ? Path.Combine(RepositoryRootPath.Value, RepositoryRuntimeFolder_Runtime, RepositoryRuntimeFolder_Core, RepositoryRuntimeFolder_DbConsole, RepositoryRuntimeFolder_Logs)
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder_CalmeLixmunications, DataFolder_PribeVo, DataFolder_Core, DataFolder_DbConsole, DataFolder_Logs);

    /// <summary>
    /// Both branches produce Tools under DbConsoleLogsPath, so the build mode affects this path
    /// only through DbConsoleLogsPath.
    /// </summary>
    public string ToolsLogPath =>
        Build.IsDebug
            ? Path.Combine(DbConsoleLogsPath, DataFolder_Tools)
            : Path.Combine(DbConsoleLogsPath, DataFolder_Tools);

    /// <summary>
    /// Unlike the other paths, this one is the same in every build, and it always points into the
    /// machine-wide data folder.
    /// </summary>
    public string Log4NetConfigPath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder_CalmeLixmunications, DataFolder_PribeVo, DataFolder_Core, DataFolder_Protected);

    public string PostgreSqlDataPath =>
        Build.IsDebug
            ? Path.Combine(RepositoryRootPath.Value, RepositoryRuntimeFolder_Runtime, RepositoryRuntimeFolder_Core, RepositoryRuntimeFolder_PostgreSql)
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder_CalmeLixmunications, DataFolder_PribeVo, DataFolder_Core, DataFolder_PostgreSql);

    /// <summary>
    /// Debug builds read PostgreSQL from the AcsService build output; other builds read it from
    /// Core\PostgreSQL under the installation folder.
    /// </summary>
    public string PostgreSqlInstallationPath =>
        Build.IsDebug
            ? Path.Combine(AcsServiceBuildPath.Value, RepositorySrcFolder_PostgreSql)
            : Path.Combine(AcsInstallPath.Value, InstallFolder_Core, InstallFolder_PostgreSql);

    /// <summary>
    /// Checks sourcePath first and then each parent, comparing folder names ordinally and
    /// case-sensitively, and stops at the match closest to sourcePath. Example: "C:\A\src\B" with
    /// "src" gives "C:\A\src", or "C:\A" when returnParentPath is set. If the match is a root with
    /// no parent while a parent is wanted, the search fails.
    /// </summary>
    private static bool TryFindPathTo(string sourcePath, string targetFolder, out string? targetPath, bool returnParentPath = false)
    {
        for (var directory = new DirectoryInfo(sourcePath); directory != null; directory = directory.Parent)
        {
            if (directory.Name != targetFolder)
                continue;

            if (returnParentPath && directory.Parent == null)
                break;

            targetPath = returnParentPath
                ? directory.Parent!.FullName
                : directory.FullName;
            return true;
        }

        targetPath = default;
        return false;
    }
}

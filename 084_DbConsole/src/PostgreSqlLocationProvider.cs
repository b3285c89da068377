/*
 * Resolves two PostgreSQL folders: a data folder under the machine-wide application data
 * directory, and an installation folder found by walking up from the running executable's
 * directory. The directory lookups are static lazies, so each search runs once per process on
 * first use and later reads reuse the result. A failed search throws InvalidOperationException
 * from the property that needed it. TryFindPathTo does the upward search that both the
 * installation and repository lookups share.
 */
using Telvonex.Core.DependencyInjection;
using DatabaseManagement.Configuration;
using DatabaseManagement.RuntimeEnvironment;

namespace DbConsole;

[SingleInstance]
internal class PostgreSqlLocationProvider : IPostgreSqlDataLocationProvider, IPostgreSqlInstallationLocationProvider
{
    private const string InstallFolder_PribeVo = "Northwind Camera Station";
    private const string InstallFolder_Core = "Core";
    private const string InstallFolder_PostgreSql = "PostgreSQL";

    private const string DataFolder_CalmeLixmunications = "Northwind Systems";
    private const string DataFolder_PribeVo = "Northwind Camera Station";
    private const string DataFolder_Core = "Core";
    private const string DataFolder_PostgreSql = "PostgreSQL";

    private const string RepositorySrcFolder_Src = "src";
    private const string RepositorySrcFolder_AcsService = "AcsService";
    private const string RepositorySrcFolder_Bin = "bin";
    private const string RepositorySrcFolder_Debug = "Debug";
    private const string RepositorySrcFolder_WinX64 = "win-x64";
    private const string RepositorySrcFolder_Net8 = "net8";
    private const string RepositorySrcFolder_PostgreSql = "PostgreSQL";
    
    private const string RepositoryRuntimeFolder_Runtime = "runtime";
    private const string RepositoryRuntimeFolder_Core = "Core";
    private const string RepositoryRuntimeFolder_PostgreSql = "PostgreSQL";

    private const bool IsDebug = false;

    /// <summary>
    /// GetDirectoryName drops the trailing separator that BaseDirectory usually carries, so a base
    /// of C:\app\ gives C:\app rather than its parent.
    /// </summary>
    private static readonly Lazy<string> ProcessDirectoryPath = new (() =>
    {
        #pragma warning disable ACS0022
        var path = Path.GetDirectoryName(AppContext.BaseDirectory);
        #pragma warning restore ACS0022
        if (path is not null)
            return path;
            
        throw new InvalidOperationException("Failed to acquire application directory");
    });

    /// <summary>
    /// Finds the nearest folder, starting with the process directory itself and moving up, whose
    /// name exactly equals the installation folder constant.
    /// </summary>
    private static readonly Lazy<string> AcsInstallPath = new (() =>
    {
        if (TryFindPathTo(ProcessDirectoryPath.Value, InstallFolder_PribeVo, out var acsPath))
            return acsPath;
            
        throw new InvalidOperationException(
            $"Failed to locate the {InstallFolder_PribeVo} installation directory");
    });

    /// <summary>
    /// Asks for the parent of the first ancestor named src, so for C:\repo\src\Tool\bin the root is
    /// C:\repo. A src folder at a drive root is skipped because it has no parent.
    /// </summary>
    private static readonly Lazy<string> RepositoryRootPath = new (() =>
    {
        if (TryFindPathTo(ProcessDirectoryPath.Value, RepositorySrcFolder_Src, out var srcPath, true))
            return srcPath;
            
        throw new InvalidOperationException("Failed to locate the repository root directory");
    });

    private static readonly Lazy<string> AcsServiceBuildPath = new (() =>
    {
        // The root excludes src, so src is combined back in here. The next steps require Debug to
        // exist, then a subfolder whose name starts with net8 (such as net8.0), then win-x64
        // inside it.
        var debugConfigFolder = new DirectoryInfo(Path.Combine(
            RepositoryRootPath.Value, RepositorySrcFolder_Src, RepositorySrcFolder_AcsService,
            RepositorySrcFolder_Bin, RepositorySrcFolder_Debug)
        );
        
        // .NET version target matches folder prefix.
        var dotnetFolder = debugConfigFolder.Exists
            ? debugConfigFolder.GetDirectories($"{RepositorySrcFolder_Net8}*").FirstOrDefault()
            : null;

        // Check if debug path exists.
        var winX64Folder = dotnetFolder is { Exists: true }
            ? new DirectoryInfo(Path.Combine(dotnetFolder.FullName, RepositorySrcFolder_WinX64))
            : null;

        // If any level is missing, this is null and control falls through to the throw.
        if (winX64Folder is { Exists: true })
            return winX64Folder.FullName;

        throw new InvalidOperationException("Failed to locate the AcsService build directory");
    });
    
    /// <summary>
    /// Recomputed on every read and never checked for existence; only the base folder comes from
    /// the operating system.
    /// </summary>
    public string PostgreSqlDataPath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            DataFolder_CalmeLixmunications,
            DataFolder_PribeVo,
            DataFolder_Core,
            DataFolder_PostgreSql);

    /// <summary>
    /// With IsDebug false, the result is the installation directory plus Core and PostgreSQL; the
    /// other branch builds runtime/PostgreSQL under the build output. Neither branch checks that
    /// the final folder exists.
    /// </summary>
    public string PostgreSqlInstallationPath =>
        IsDebug
            ? Path.Combine(
                new DirectoryInfo(Path.Combine(AcsServiceBuildPath.Value, RepositoryRuntimeFolder_Runtime)).FullName,
                RepositoryRuntimeFolder_PostgreSql)
            : Path.Combine(AcsInstallPath.Value, InstallFolder_Core, InstallFolder_PostgreSql);

    private static bool TryFindPathTo(string sourcePath, string targetFolder, out string targetPath,
        bool returnParentPath = false)
    {
        // Starts at sourcePath itself and climbs through Parent until the root, where a null
        // Parent ends the loop.
        for (var current = new DirectoryInfo(sourcePath); current != null; current = current.Parent)
        {
            // Uses ordinal, case-sensitive string equality, so a folder whose name differs only by
            // case does not match.
            if (current.Name != targetFolder)
                continue;
            
            #pragma warning disable ACS0011
            if (returnParentPath && current.Parent is null)
                continue;
            #pragma warning restore ACS0011

            targetPath = returnParentPath ? current.Parent.FullName : current.FullName;
            return true;
        }

        // On failure the out value is null, so callers must check the return value before using
        // it.
        targetPath = null;
        return false;
    }
}

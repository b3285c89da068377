/*
 * Directory-object operations behind an interface: checking existence, creating subdirectories,
 * listing files and setting access rules.
 */
using System.Runtime.Versioning;
using System.Security.AccessControl;

namespace DatabaseManagement.Wrappers;

public interface IDirectoryInfoWrapper
{
    bool Exists { get; }

    string FullName { get; }

    IDirectoryInfoWrapper CreateSubdirectory(string path);

    FileInfo[] GetFiles(string searchPattern, SearchOption searchOption);

    /// <summary>
    /// Callers must guard this call to Windows, because the attribute marks it Windows-only for
    /// platform analyzers.
    /// </summary>
    [SupportedOSPlatform("windows")]
    void SetAccessControl(DirectorySecurity directorySecurity);
}

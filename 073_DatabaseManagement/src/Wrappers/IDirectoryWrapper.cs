/*
 * Path-based directory operations behind an interface. They cover existence checks, creation,
 * deletion, parent lookup and enumeration of files, subdirectories or all entries.
 */
namespace DatabaseManagement.Wrappers;

public interface IDirectoryWrapper
{
    bool Exists(string path);

    IDirectoryInfoWrapper CreateDirectory(string path);

    /// <summary>
    /// The recursive flag has no default, so each caller must choose it explicitly.
    /// </summary>
    void Delete(
        string path,
        bool recursive);

    IDirectoryInfoWrapper GetParent(string path);

    /// <summary>
    /// The three enumerators default to pattern "*" with allDirectories false, so a call with only
    /// a path uses both.
    /// </summary>
    IEnumerable<string> EnumerateFileSystemEntries(string path,
        string searchPattern = "*",
        bool allDirectories = false);
    IEnumerable<string> EnumerateFiles(string path,
        string searchPattern = "*",
        bool allDirectories = false);
    IEnumerable<string> EnumerateDirectories(string path,
        string searchPattern = "*",
        bool allDirectories = false);
}

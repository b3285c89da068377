/*
 * Exposes System.IO.Directory through an interface so directory operations can be swapped out, for
 * example in tests. Each member forwards to the matching static Directory method, and the
 * enumeration methods turn a boolean into a SearchOption.
 */
using System.Collections.Generic;
using System.IO;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Wrappers;

public interface IDirectoryWrapper
{
    public bool Exists(string path);
    public IDirectoryInfoWrapper CreateDirectory(string path);
    /// <summary>
    /// With recursive set to false, Directory.Delete throws if the directory still holds entries.
    /// </summary>
    public void Delete(string path, bool recursive);
    public IDirectoryInfoWrapper? GetParent(string path);
    /// <summary>
    /// The defaults list every entry of the top directory only; the enumerations are lazy and read
    /// as the caller iterates.
    /// </summary>
    public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", bool allDirectories = false);
    public IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", bool allDirectories = false);
    public IEnumerable<string> EnumerateDirectories(string path, string searchPattern = "*", bool allDirectories = false);
}

internal class DirectoryWrapper : IDirectoryWrapper
{
    public bool Exists(string path) => Directory.Exists(path);
    public IDirectoryInfoWrapper CreateDirectory(string path) => new DirectoryInfoWrapper(Directory.CreateDirectory(path));
    public void Delete(string path, bool recursive) => Directory.Delete(path, recursive);
    public IDirectoryInfoWrapper GetParent(string path) => new DirectoryInfoWrapper(Directory.GetParent(path));
    public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", bool allDirectories = false) => Directory.EnumerateFileSystemEntries(path, searchPattern, GetSearchOption(allDirectories));
    public IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", bool allDirectories = false) => Directory.EnumerateFiles(path, searchPattern, GetSearchOption(allDirectories));
    public IEnumerable<string> EnumerateDirectories(string path, string searchPattern = "*", bool allDirectories = false) => Directory.EnumerateDirectories(path, searchPattern, GetSearchOption(allDirectories));

    /// <summary>
    /// True searches all subdirectories, false searches only the given directory; for example,
    /// EnumerateFiles(path, "*.conf", true) also finds files in nested folders.
    /// </summary>
    private static SearchOption GetSearchOption(bool allDirectories) => allDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
}

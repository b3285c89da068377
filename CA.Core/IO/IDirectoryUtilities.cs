namespace CA.Core.IO
{
    /// <summary>Folder queries and removal, replaceable in tests.</summary>
    public interface IDirectoryUtilities
    {
        bool DirectoryExists(string path);

        /// <summary>The full path of the folder holding path; null for a root.</summary>
        string GetParentFullName(string path);

        /// <summary>Removes the folder and everything in it; false when that fails.</summary>
        bool TryRemoveDirectory(string path);
    }
}

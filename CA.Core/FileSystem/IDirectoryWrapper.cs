using System.Collections.Generic;

namespace CA.Core.FileSystem
{
    /// <summary>System.IO.Directory behind an interface.</summary>
    public interface IDirectoryWrapper
    {
        bool Exists(string path);

        IEnumerable<string> EnumerateFileSystemEntries(string path);

        void Delete(string path);

        string[] GetDirectories(string path);
    }
}

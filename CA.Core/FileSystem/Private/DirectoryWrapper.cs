using System.Collections.Generic;
using System.IO;

namespace CA.Core.FileSystem.Private
{
    internal class DirectoryWrapper : IDirectoryWrapper
    {
        public bool Exists(string path) => Directory.Exists(path);

        public IEnumerable<string> EnumerateFileSystemEntries(string path) => Directory.EnumerateFileSystemEntries(path);

        /// <summary>Deletes an empty folder; throws IOException when it isn't empty.</summary>
        public void Delete(string path) => Directory.Delete(path);

        public string[] GetDirectories(string path) => Directory.GetDirectories(path);
    }
}

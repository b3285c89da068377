using System.IO;

namespace CA.Core.FileSystem.Private
{
    internal class FileWrapper : IFileWrapper
    {
        public bool Exists(string path) => File.Exists(path);

        public string ReadAllText(string path) => File.ReadAllText(path);
    }
}

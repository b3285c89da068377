/*
 * File path backed by a file wrapper from the providers. Existence and full name read through to
 * the wrapper, and ToString returns the full name.
 */
using DatabaseManagement.Wrappers;
using System.IO;

namespace DbConsole.CommandLine.Path
{
    internal class FilePath : IFileSystemPath<FilePath>
    {
        private readonly IFileInfoWrapper fileInfo;

        public FilePath(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path)
        {
            fileInfo = fileSystemInfoWrapperProviders.FileInfoWrapperProvider(path);
        }

        public string FullName => fileInfo.FullName;
        public bool Exists => fileInfo.Exists;
        /// <summary>
        /// Computed from the name alone, whether or not the file exists; for data.tar.gz it is .gz.
        /// </summary>
        public string Extension => System.IO.Path.GetExtension(FullName);

        public static FilePath Create(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path)
        {
            return new FilePath(fileSystemInfoWrapperProviders, path);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}

/*
 * Path that may name either a file or a directory. It asks the providers for both wrappers on the
 * same text and answers each question from the wrapper that fits. Exists is true if either one
 * exists, and FullName comes from the file wrapper.
 */
using DatabaseManagement.Wrappers;
using System.IO;

namespace DbConsole.CommandLine.Path
{
    internal class FileOrDirectoryPath : IFileSystemPath<FileOrDirectoryPath>
    {
        private readonly IFileInfoWrapper fileInfo;
        private readonly IDirectoryInfoWrapper directoryInfo;

        public FileOrDirectoryPath(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path)
        {
            fileInfo = fileSystemInfoWrapperProviders.FileInfoWrapperProvider(path);
            directoryInfo = fileSystemInfoWrapperProviders.DirectoryInfoWrapperProvider(path);
        }

        public string FullName => fileInfo.FullName;
        public bool Exists => fileInfo.Exists || directoryInfo.Exists;
        public bool IsFile => fileInfo.Exists;
        public bool IsDirectory => directoryInfo.Exists;
        /// <summary>
        /// Empty unless the path is an existing file: an existing file backup.zip gives .zip, while
        /// an existing directory named archive.zip gives an empty string.
        /// </summary>
        public string Extension
        {
            get
            {
                if (!IsFile)
                {
                    return string.Empty;
                }
                return System.IO.Path.GetExtension(FullName);
            }
        }

        public static FileOrDirectoryPath Create(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path)
        {
            return new FileOrDirectoryPath(fileSystemInfoWrapperProviders, path);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}

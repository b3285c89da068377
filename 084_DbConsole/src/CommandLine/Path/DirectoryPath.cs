/*
 * Directory path backed by a wrapper obtained from the providers at construction; FullName and
 * Exists read through to it. ToString returns the full name, so argument display and JSON output
 * show the full path.
 */
using DatabaseManagement.Wrappers;

namespace DbConsole.CommandLine.Path
{
    internal class DirectoryPath : IFileSystemPath<DirectoryPath>
    {
        private readonly IDirectoryInfoWrapper directoryInfo;

        public DirectoryPath(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path)
        {
            directoryInfo = fileSystemInfoWrapperProviders.DirectoryInfoWrapperProvider(path);
        }

        public string FullName => directoryInfo.FullName;
        public bool Exists => directoryInfo.Exists;

        public static DirectoryPath Create(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path)
        {
            return new DirectoryPath(fileSystemInfoWrapperProviders, path);
        }

        /// <summary>
        /// Returns the full name of the subdirectory the wrapper creates under this directory.
        /// </summary>
        public string CreateSubdirectory(string subPath)
        {
            return directoryInfo.CreateSubdirectory(subPath).FullName;
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}

/*
 * Factories that turn path text into file or directory info wrappers; each path class calls them
 * when it is constructed.
 */
using DatabaseManagement.Wrappers;
using System;

namespace DbConsole
{
    internal interface IFileSystemInfoWrapperProviders
    {
        Func<string, IFileInfoWrapper> FileInfoWrapperProvider { get; }
        Func<string, IDirectoryInfoWrapper> DirectoryInfoWrapperProvider { get; }
    }
}

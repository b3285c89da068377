/*
 * Holds two factory delegates, supplied through the constructor, that turn a path string into a
 * file or a directory wrapper, so consumers can build wrappers without creating them directly.
 */
using Telvonex.Core.DependencyInjection;

using DatabaseManagement.Wrappers;

namespace DbConsole;

/// <summary>
/// Registered with the SingleInstance attribute, so consumers resolve this one pair of factories.
/// </summary>
[SingleInstance]
internal class FileSystemInfoWrapperProviders : IFileSystemInfoWrapperProviders
{
    public FileSystemInfoWrapperProviders(
        Func<string, IFileInfoWrapper> fileInfoWrapperProvider,
        Func<string, IDirectoryInfoWrapper> directoryInfoWrapperProvider)
    {
        FileInfoWrapperProvider = fileInfoWrapperProvider;
        DirectoryInfoWrapperProvider = directoryInfoWrapperProvider;
    }

    public Func<string, IFileInfoWrapper> FileInfoWrapperProvider { get; }
    public Func<string, IDirectoryInfoWrapper> DirectoryInfoWrapperProvider { get; }
}

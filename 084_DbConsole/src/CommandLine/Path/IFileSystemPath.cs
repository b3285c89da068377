/*
 * Common path contract plus a static abstract factory, which lets generic arguments build a path
 * of their type parameter from text.
 */
namespace DbConsole.CommandLine.Path
{
    internal interface IFileSystemPath
    {
        string FullName { get; }
        bool Exists { get; }
    }

    internal interface IFileSystemPath<out TFileSystemPath> : IFileSystemPath where TFileSystemPath : IFileSystemPath
    {
        static abstract TFileSystemPath Create(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders, string path);
    }
}

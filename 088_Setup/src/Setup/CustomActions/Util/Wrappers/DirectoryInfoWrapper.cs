/*
 * Wraps a DirectoryInfo behind IDirectoryInfoWrapper and exposes only its full path; it is built
 * from an existing DirectoryInfo or from a path string.
 */
using System.IO;

namespace Setup.CustomActions.Util.Wrappers
{
    internal class DirectoryInfoWrapper : IDirectoryInfoWrapper
    {
        private readonly DirectoryInfo directoryInfo;

        public DirectoryInfoWrapper(DirectoryInfo directoryInfoToWrap)
        {
            directoryInfo = directoryInfoToWrap;
        }

        public DirectoryInfoWrapper(string path)
        {
            directoryInfo = new DirectoryInfo(path);
        }

        public string FullName => directoryInfo.FullName;
    }
}

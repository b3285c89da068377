using System.IO;

namespace CA.Core.IO
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>Creates the directory (with its parents) when it does not exist yet.</summary>
        public static void CreateDirectoryIfMissing(this DirectoryInfo directory)
        {
            PathUtilities.CreateDirectoryIfMissing(directory);
        }
    }
}

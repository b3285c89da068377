using System;
using System.IO;

namespace CA.Core.IO
{
    /// <summary>Helpers for folders and file paths.</summary>
    public static class PathUtilities
    {
        /// <summary>Creates the folder (with its parents) when it does not exist yet.</summary>
        public static void CreateDirectoryIfMissing(DirectoryInfo directory)
        {
            if (!directory.Exists)
                directory.Create();
        }

        /// <summary>The current Windows user's local application data folder.</summary>
        public static string GetCurrentUserApplicationDataLocalSettings()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }
    }
}

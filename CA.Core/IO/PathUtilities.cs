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

        /// <summary>The current user's Documents folder.</summary>
        public static string GetMyDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// The folder of the given file when that folder exists, otherwise the Documents folder (file dialogs start there).
        /// </summary>
        public static string GetSafePath(string filePath)
        {
            var directory = string.IsNullOrEmpty(filePath) ? null : Path.GetDirectoryName(filePath);
            return !string.IsNullOrEmpty(directory) && Directory.Exists(directory) ? directory : GetMyDocumentsPath();
        }

        /// <summary>
        /// baseName_yyyyMMdd_HHmmss plus the extension, in local time or UTC.
        /// </summary>
        public static string GetTimestampedFileName(string baseName, string extension, bool useUniversalTime)
        {
            var now = useUniversalTime ? DateTime.UtcNow : DateTime.Now;
            return baseName + "_" + now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture) + extension;
        }
    }
}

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
        /// The current user's Pictures folder.
        /// </summary>
        public static string GetMyPicturesPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        /// <summary>
        /// The user's music folder.
        /// </summary>
        public static string GetMyMusicPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        }

        /// <summary>
        /// True for a UNC path (\\server\share\...), that is, a folder on a network disk.
        /// </summary>
        public static bool IsUncPath(string path)
        {
            return !string.IsNullOrEmpty(path) && Uri.TryCreate(path, UriKind.Absolute, out var uri) && uri.IsUnc;
        }

        /// <summary>
        /// True for a UNC path that names at least a server and a share (\\server\share).
        /// </summary>
        public static bool IsNetworkSharePath(string path)
        {
            return IsUncPath(path) && path.TrimStart('\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Length >= 2;
        }

        /// <summary>
        /// True for a rooted path on this machine (not a UNC path) whose folder exists.
        /// </summary>
        public static bool IsLocalExistingPath(string path)
        {
            return !string.IsNullOrEmpty(path) && path.TryGetDirectoryRoot(out _) && Path.IsPathRooted(path) && !IsUncPath(path) && Directory.Exists(path);
        }

        /// <summary>
        /// Deletes the folder (with what it holds when recursive); false when it could not be deleted.
        /// </summary>
        public static bool TryDeleteDirectory(string path, bool recursive)
        {
            try
            {
                Directory.Delete(path, recursive);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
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
        /// The name with every character a file name can't hold replaced by an underscore.
        /// </summary>
        public static string GetSafeFileName(this string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var safe = (name ?? string.Empty).ToCharArray();
            for (var i = 0; i < safe.Length; i++)
            {
                if (Array.IndexOf(invalid, safe[i]) >= 0)
                {
                    safe[i] = '_';
                }
            }

            return new string(safe);
        }

        /// <summary>
        /// The time as yyyy-MM-dd HH.mm.ss, which a file name can hold (no colons).
        /// </summary>
        public static string GetSafeDateTimeString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH.mm.ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// baseName_yyyyMMdd_HHmmss plus the extension, in local time or UTC.
        /// </summary>
        public static string GetTimestampedFileName(string baseName, string extension, bool useUniversalTime)
        {
            var now = useUniversalTime ? DateTime.UtcNow : DateTime.Now;
            return baseName + "_" + now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture) + extension;
        }

        /// <summary>
        /// The root of the path (such as C:\ or \\server\share); false when the path has none or is not a valid path.
        /// </summary>
        public static bool TryGetDirectoryRoot(this string path, out string root)
        {
            root = null;
            try
            {
                root = Path.GetPathRoot(path);
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }

            return !string.IsNullOrEmpty(root);
        }

        /// <summary>
        /// Opens the file manager at the path: the folder itself, or the folder of a file with the file selected.
        /// False when it could not be opened.
        /// </summary>
        public static bool TryOpenDestinationFolder(this string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + path + "\"");
                    return true;
                }

                if (Directory.Exists(path))
                {
                    System.Diagnostics.Process.Start("explorer.exe", "\"" + path + "\"");
                    return true;
                }
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException)
            {
            }

            return false;
        }
    }
}

using System.Collections.Generic;
using System;
using System.IO;
using Telvonex.Core.Logging;

namespace CA.Core.FileSystem
{
    /// <summary>
    /// File operations that may fail without stopping the caller.
    /// </summary>
    public static class FileUtilities
    {
        private const int MaximumNumberOfTries = 10000;

        /// <summary>
        /// The path itself when no file or folder has it yet, else the first free "name (n).ext" beside it.
        /// </summary>
        public static string GetUniqueFileName(string filePath)
        {
            return TryGetUniqueFileName(filePath) ?? throw new IOException("No free file name for " + filePath);
        }

        /// <summary>
        /// As <see cref="GetUniqueFileName"/>; null when the path is not valid or no free name is found.
        /// </summary>
        public static string TryGetUniqueFileName(string filePath)
        {
            try
            {
                if (!File.Exists(filePath) && !Directory.Exists(filePath))
                {
                    return filePath;
                }

                var directory = Path.GetDirectoryName(filePath) ?? string.Empty;
                var name = Path.GetFileNameWithoutExtension(filePath);
                var extension = Path.GetExtension(filePath);
                for (var number = 1; number <= MaximumNumberOfTries; number++)
                {
                    var candidate = Path.Combine(directory, name + " (" + number + ")" + extension);
                    if (!File.Exists(candidate) && !Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                Log.Warn("No unique file name for {0}: {1}", filePath, e.Message);
            }

            return null;
        }

        /// <summary>
        /// True for a full path (drive or share) without characters a file path cannot hold.
        /// </summary>
        public static bool IsValidFilePath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || filePath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            try
            {
                return Path.IsPathRooted(filePath)
                    && Path.GetFileName(filePath).IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                    && Path.GetFullPath(filePath) != null;
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException || e is System.Security.SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// The opposite of <see cref="IsValidFilePath"/>.
        /// </summary>
        public static bool IsInvalidFilePath(this string filePath)
        {
            return !IsValidFilePath(filePath);
        }

        /// <summary>
        /// Deletes the file when it is there; a file in use or without access is left, logged. True when no file is
        /// left at the path.
        /// </summary>
        /// <summary>
        /// Deletes each of the files; true when none is left.
        /// </summary>
        public static bool TryDelete(this IEnumerable<string> filePaths)
        {
            var allDeleted = true;
            foreach (var filePath in filePaths)
            {
                allDeleted &= filePath.TryDelete();
            }

            return allDeleted;
        }

        public static bool TryDelete(this string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn("Could not delete {0}: {1}", filePath, e.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the file is there and can be opened for reading now.
        /// </summary>
        public static bool CanOpenFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            try
            {
                using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}

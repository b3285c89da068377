/*
 * Builds the extension-less base path for a new buffer file: it checks that the configured
 * directory's drive root exists, creates the directory if needed, turns the given time into a
 * timestamp string and passes directory plus timestamp to FileUtilities.GetUniqueFileName.
 */
using System;
using System.Globalization;
using System.IO;
using CA.Core.IO;
using CA.Core.FileSystem;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileNamer : IBufferFileNamer
    {
        private readonly string directoryPath;

        public BufferFileNamer(string directoryPath)
        {
            this.directoryPath = directoryPath;
        }

        public string CreateFileBasePath(DateTime dateTime)
        {
            var directory = new DirectoryInfo(directoryPath);
            // Only the root has to exist already; a missing root raises IOException instead of
            // being created.
            if (!directory.Root.Exists)
            {
                const string message = "The root dir {0} does not exist.";
                var exceptionMessage = string.Format(CultureInfo.InvariantCulture, message, directory.Root);
                throw new IOException(exceptionMessage);
            }

            PathUtilities.CreateDirectoryIfMissing(directory);
            var timestamp = PathUtilities.GetSafeDateTimeString(dateTime);
            return FileUtilities.GetUniqueFileName(directoryPath + Path.DirectorySeparatorChar + timestamp);
        }
    }
}

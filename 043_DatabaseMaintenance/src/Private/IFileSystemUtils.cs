using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IFileSystemUtils
    {
        /// <summary>
        /// Try to delete a file.
        /// </summary>
        /// <param name="filePath">Path to the file to be deleted.</param>
        /// <param name="attempts">The maximum number of attempts.</param>
        /// <param name="delay">Time to wait between attempts.</param>
        /// <returns>True, if the file could be deleted. False, otherwise.</returns>
        Task<bool> TryDeleteFileAsync(string filePath, int attempts, TimeSpan delay);

        void CopyFile(string sourceFilePath, string destinationFilePath);

        void MoveFile(string sourceFilePath, string destinationFilePath);

        bool FileExists(string filePath);

        /// <summary>
        /// Returns false on failure instead of throwing.
        /// </summary>
        Task<bool> BackupFileAsync(string sourceFilePath, string destinationFilePath);

        /// <summary>
        /// Waits up to the timeout for the file to become accessible; false means it was still
        /// unavailable when time ran out.
        /// </summary>
        Task<bool> WaitForFileHandleAsync(string filePath, TimeSpan timeout);

        /// <summary>
        /// Creates the folder when missing; the result reports whether it exists afterwards.
        /// </summary>
        bool EnsureFolderExists(string folderPath);
    }
}

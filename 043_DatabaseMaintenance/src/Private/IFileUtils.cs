/*
 * Declares file operations for maintenance: retried deletion, copying, moving, existence checks,
 * backups and waiting for exclusive file access, each addressing files by path strings.
 */
using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IFileUtils
    {
        Task<bool> TryDeleteFileAsync(string filePath, int attempts, TimeSpan delay);

        void CopyFile(string sourceFilePath, string destinationFilePath);

        void MoveFile(string sourceFilePath, string destinationFilePath);

        bool FileExists(string filePath);

        Task BackupFileAsync(string sourceFilePath, string destinationFilePath);

        Task<bool> WaitForFileHandleAsync(string filePath, TimeSpan timeout);
    }
}

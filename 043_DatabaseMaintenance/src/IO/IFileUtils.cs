/*
 * Declares file helpers: a delete taking an attempt count and delay, returning bool, plus backup
 * creation.
 */
namespace DatabaseMaintenance.IO
{
    using System;

    public interface IFileUtils
    {
        bool TryDeleteFile(string filePath, int attempts, TimeSpan delay);
        void CreateBackupFile(string sourceFileName, string backupFileName);
    }
}

/*
 * Deletes a file with a bounded number of retries and makes a backup copy of a file, logging each
 * step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Telvonex.Core.Logging;

namespace DatabaseMaintenance.IO.Private
{
    public class FileUtils : IFileUtils
    {
        /// <summary>
        /// Only IOException is retried, with a sleep after every failed attempt, including the
        /// last. For example, with 3 attempts and a 1 second delay and two failures, the call waits
        /// about 2 seconds and then returns true. With attempts of zero or less nothing is tried
        /// and the call returns false. Other exceptions reach the caller.
        /// </summary>
        public bool TryDeleteFile(string filePath, int attempts, TimeSpan delay)
        {
            var deleted = false;
            Log.Info("Deleting file \"{0}\"", filePath);
            for (var i = 0; i < attempts; i++)
            {
                try
                {
                    File.Delete(filePath);
                    deleted = true;
                }
                catch (IOException e)
                {
                    Log.Info("Could not deleted file \"{0}\": {1}", filePath, e);
                    Thread.Sleep(delay);
                    continue;
                }
                break;
            }
            if (deleted)
                Log.Info("\"{0}\" deleted", filePath);
            else
                Log.Error("\"{0}\" could not be deleted", filePath);

            return deleted;
        }

        public void CreateBackupFile(string sourceFileName, string backupFileName)
        {
            // An existing backup is removed first because File.Copy without the overwrite flag
            // throws when the destination already exists.
            if (File.Exists(backupFileName))
            {
                Log.Info("Deleting old backup file \"{0}\"", backupFileName);
                File.Delete(backupFileName);
            }
            var logMessage = String.Format(CultureInfo.InvariantCulture, "Creating backup file \"{0}\".", backupFileName);
            Log.Info(logMessage);

            Log.Info("Copying \"{0}\" to \"{1}\"", sourceFileName, backupFileName);
            File.Copy(sourceFileName, backupFileName);
        }
    }
}

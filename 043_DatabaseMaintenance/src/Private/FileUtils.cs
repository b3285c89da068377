/*
 * Wraps System.IO file and folder calls for database maintenance and adds retries, polling and
 * logging around them. Deleting and waiting for a handle poll with awaited delays, and deleting
 * runs through LongRunningTask. Copying always removes an existing destination first, and the
 * backup method reuses that copy on a background task. Most failures are logged and reported as
 * false or skipped rather than thrown, though CopyFile and EnsureFolderExists let exceptions reach
 * the caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private
{
    /// <summary>
    /// Implements IFileSystemUtils with the File API; callers use it through the interface.
    /// </summary>
    internal class FileUtils : IFileSystemUtils
    {
        /// <summary>
        /// Success is judged by checking whether the file still exists after each delete, not by
        /// the delete call itself; a missing file or any exception gives false.
        /// </summary>
        public async Task<bool> TryDeleteFileAsync(string filePath, int attempts, TimeSpan delay)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // With attempts 3, a delete that keeps failing runs three times with two
                    // delays in between, then returns false; with attempts 0 or less it runs once.
                    var remainingAttempts = attempts;

                    while (true)
                    {
                        await LongRunningTask.Run(() => File.Delete(filePath));

                        if (File.Exists(filePath))
                        {
                            remainingAttempts--;

                            if (remainingAttempts <= 0)
                            {
                                Log.Warn($"File could not be deleted.");
                                return false;
                            }

                            Log.Debug($"File could not be deleted. We try again in a bit.");

                            await Task.Delay(delay);
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    Log.Warn($"Could not delete file at path '{filePath}': File does not exist.");

                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Warn($"Could not delete file at path '{filePath}': File does not exist.");
                Log.Warn($"{ex}");

                return false;
            }
        }

        /// <summary>
        /// File.Copy is called without overwrite and throws if the destination exists, so an
        /// existing destination is deleted first; errors from either call propagate.
        /// </summary>
        public void CopyFile(string sourceFilePath, string destinationFilePath)
        {
            if (File.Exists(destinationFilePath))
            {
                Log.Info($"Deleting old destination file {destinationFilePath}");
                File.Delete(destinationFilePath);
            }

            Log.Info($"Copying {sourceFilePath} to {destinationFilePath}");
            File.Copy(sourceFilePath, destinationFilePath);
        }

        public void MoveFile(string sourceFilePath, string destinationFilePath)
        {
            // A missing source makes the call a silent no-op, with no log entry.
            if (File.Exists(sourceFilePath))
            {
                try
                {
                    // File.Move throws if the destination exists, so an existing one is set aside
                    // and put back if the move does not succeed.
                    string backupFilePath = null;
                    if (File.Exists(destinationFilePath))
                    {
                        // The "N" format gives 32 hex digits with no dashes, so the backup name is
                        // the destination path, a dot and that suffix.
                        backupFilePath = destinationFilePath + "." + Guid.NewGuid().ToString("N");
                        File.Move(destinationFilePath, backupFilePath);
                    }

                    try
                    {
                        File.Move(sourceFilePath, destinationFilePath);
                    }
                    catch
                    {
                        // If putting the backup back throws, that exception replaces the original
                        // and is handled by the outer filter like any other.
                        if (backupFilePath != null)
                        {
                            File.Move(backupFilePath, destinationFilePath);
                        }

                        throw;
                    }

                    if (backupFilePath != null)
                    {
                        File.Delete(backupFilePath);
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Could not move {sourceFilePath}: {ex.Message}");
                }
            }
        }

        public bool FileExists(string filePath)
        {
            // Invalid characters are rejected before File.Exists so the caller gets a logged
            // reason instead of a plain false.
            if (string.IsNullOrWhiteSpace(filePath) || filePath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                Log.Warn($"File path \"{filePath}\" is invalid.");
                return false;
            }

            if (!File.Exists(filePath))
            {
                Log.Warn($"File file \"{filePath}\" does not exist.");
                return false;
            }

            return true;
        }

        public async Task<bool> BackupFileAsync(string sourceFilePath, string destinationFilePath)
        {
            // No point in attempting to backup if the file does not exist
            Asserter.Requires(File.Exists(sourceFilePath), "Database file does not exist!");

            Log.Info($"Creating backup file {sourceFilePath}");
            try
            {
                // CopyFile deletes any existing backup at the destination, so the old one is
                // replaced; non-fatal errors from it become false.
                await LongRunningTask.Run(() => this.CopyFile(sourceFilePath, destinationFilePath));
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Backup file {destinationFilePath} could not be created: {ex.Message}");
                return false;
            }
        }

        public bool EnsureFolderExists(string folderPath)
        {
            // CreateDirectory does nothing when the folder already exists, and the result is read
            // back from the file system.
            Directory.CreateDirectory(folderPath);
            return Directory.Exists(folderPath);
        }

        public async Task<bool> WaitForFileHandleAsync(string filePath, TimeSpan timeout)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();

            // A zero timeout makes no attempt and returns false; since elapsed time is checked
            // only before each try, the last one-second delay can run past the timeout.
            while (sw.Elapsed < timeout)
            {
                try
                {
                    // FileShare.None succeeds only if no other handle is open on the file; the
                    // handle is disposed at once, so no lock is held after returning true.
                    using (var fs = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        Log.Debug("Got exclusive lock on file '{0}'.", filePath);
                        return true;
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Info($"{ex.Message}");
                }

                Log.Debug("Waiting for exclusive lock on file '{0}'.", filePath);

                await Task.Delay(TimeSpan.FromSeconds(1));
            }

            Log.Warn($"Could not retrieve exclusive lock on file {Path.GetFileName(filePath)} within timeout.");

            return false;
        }
    }
}

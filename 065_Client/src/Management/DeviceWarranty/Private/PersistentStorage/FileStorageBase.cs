/*
 * Gives derived storage classes a small text-file store in the current Windows user's local
 * settings folder, read and written as UTF-8. Subclasses supply FileName and may override
 * FileTimeOut. For the caught path, I/O, permission and timeout errors, TryLoadAsync and
 * TrySaveAsync log a warning and return null or false instead of throwing. Each call opens the
 * file afresh, so no handle or cached content is kept between calls.
 */
using Telvonex.Core.Logging;
using CA.Core.Environments;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.PersistentStorage
{
    internal abstract class FileStorageBase
    {
        protected abstract string FileName { get; }

        /// <summary>
        /// The token from this timeout is passed only to the asynchronous read or write, so opening
        /// the file is not bounded by it.
        /// </summary>
        protected virtual TimeSpan FileTimeOut => TimeSpan.FromSeconds(60);

        /// <summary>
        /// The folder path and FileName are joined with a backslash, so a FileName of tokens.txt
        /// becomes &lt;folder&gt;\tokens.txt.
        /// </summary>
        private string FileNameWithPath => TelvonexEnvironment.CurrentWinUserLocalSettingsFolderPath + @"\" + this.FileName;

        protected async Task<string> TryLoadAsync()
        {
            string fileContent = null;
            // A missing file returns null without any log entry, which is the same result as a
            // failed read, so callers cannot tell the two apart.
            if (File.Exists(this.FileNameWithPath))
            {
                using (var cancellationTokenSource = new CancellationTokenSource(this.FileTimeOut))
                {
                    // PathTooLongException and DirectoryNotFoundException derive from IOException,
                    // so their handlers must stay ahead of the IOException handler to keep their
                    // own messages.
                    try
                    {
                        using (var fileStream = System.IO.File.Open(this.FileNameWithPath, FileMode.Open))
                        {
                            var fileData = new byte[fileStream.Length];
                            await fileStream.ReadAsync(fileData, 0, fileData.Length, cancellationTokenSource.Token);
                            // One buffer sized from the stream length receives the file.
                            // Surrounding whitespace is trimmed, so a trailing newline does not
                            // change the returned content.
                            fileContent = Encoding.UTF8.GetString(fileData).Trim();
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Log.Warn($"Invalid file path: {ex.Message}");
                    }
                    catch (PathTooLongException ex)
                    {
                        Log.Warn($"Too long file path: {ex.Message}");
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        Log.Warn($"Invalid file path: {ex.Message}");
                    }
                    catch (IOException ex)
                    {
                        Log.Warn($"File opening error: {ex.Message}");
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Log.Warn($"File permission error: {ex.Message}");
                    }
                    catch (TaskCanceledException ex)
                    {
                        Log.Warn($"File read timed out: {ex.Message}");
                    }
                }
            }

            return fileContent;
        }

        protected async Task<bool> TrySaveAsync(string fileContent)
        {
            var success = false;
            using (var cancellationTokenSource = new CancellationTokenSource(this.FileTimeOut))
            {
                try
                {
                    // FileMode.Create creates the file or truncates an existing one, so each save
                    // fully replaces the previous content, and an empty string leaves an empty
                    // file.
                    using (var fileStream = System.IO.File.Open(this.FileNameWithPath, FileMode.Create))
                    {
                        var fileData = Encoding.UTF8.GetBytes(fileContent);
                        await fileStream.WriteAsync(fileData, 0, fileData.Length, cancellationTokenSource.Token);
                        success = true;
                    }
                }
                catch (ArgumentException ex)
                {
                    Log.Warn($"Invalid file path: {ex.Message}");
                }
                catch (PathTooLongException ex)
                {
                    Log.Warn($"Too long file path: {ex.Message}");
                }
                catch (DirectoryNotFoundException ex)
                {
                    Log.Warn($"Invalid file path: {ex.Message}");
                }
                catch (IOException ex)
                {
                    Log.Warn($"File opening error: {ex.Message}");
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Warn($"File permission error: {ex.Message}");
                }
                catch (TaskCanceledException ex)
                {
                    Log.Warn($"File write timed out: {ex.Message}");
                }
            }

            return success;
        }
    }
}

/*
 * Wraps a SharpZipLib archive that is created on disk, filled inside one update session, then
 * committed and closed. I/O or access-rights errors during creation become ZipFileException, which
 * ZipFileService turns into a false TryCreate. Callers call BeginUpdate, then Add for each entry,
 * then TryClose. The result of TryClose tells whether the archive was written with at least one
 * entry.
 */
using System;
using System.IO;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

using ICSharpCode.SharpZipLib.Zip;

namespace Client.Management.CollectData.Private.Zip
{
    internal class ZipFile : IZipFile
    {
        private readonly ICSharpCode.SharpZipLib.Zip.ZipFile internalFile;
        /// <summary>
        /// Serializes the BeginUpdate and Add calls on the shared archive.
        /// </summary>
        private readonly object updateLock = new object();

        public ZipFile(string filePath)
        {
            Parameter.RequiresNotNull(filePath);

            try
            {
                internalFile = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(filePath);
            }
            catch (IOException ex)
            {
                throw new ZipFileException("Unable to create ZipFile", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new ZipFileException("Unable to create ZipFile", ex);
            }

        }

        public void Add(IStaticDataSource source, string fileName)
        {
            lock (updateLock)
            {
                internalFile.Add(source, fileName);
            }
        }

        public void BeginUpdate()
        {
            lock (updateLock)
            {
                internalFile.BeginUpdate();
            }
        }

        /// <summary>
        /// Closes this Zip file object.
        /// </summary>
        public bool TryClose()
        {
            // A commit failure is recorded instead of returned, so the archive is still closed.
            // I/O and access errors are logged, and other exceptions propagate.
            bool commitUpdateSucceeded = true;
            try
            {
                internalFile.CommitUpdate();
            }
            catch (IOException exception)
            {
                Log.Warn("Failed to commit update ZipFile: {0}", exception);
                commitUpdateSucceeded = false;
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn("Failed to commit update ZipFile: {0}", exception);
                commitUpdateSucceeded = false;
            }

            // The entry count is read after the commit and before Close, and it feeds both the log
            // line and the final check.
            var count = internalFile.Count;
            Log.Debug($"Closing zip file. Contained {count} files when closing.");
            try
            {
                internalFile.Close();
            }
            catch (IOException exception)
            {
                Log.Warn("Failed to close ZipFile: {0}", exception);
                return false;
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn("Failed to close ZipFile: {0}", exception);
                return false;
            }

            // True only when commit and close both succeeded and at least one entry exists; for
            // example, a committed archive with zero entries yields false.
            return commitUpdateSucceeded && count > 0;
        }

        /// <summary>
        /// Commits pending changes without closing the archive, and reports I/O or access errors as
        /// false.
        /// </summary>
        public bool TryCommitUpdate()
        {
            try
            {
                 internalFile.CommitUpdate();
            }
            catch (IOException exception)
            {
                Log.Warn("Failed to commit update ZipFile: {0}", exception);
                return false;
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn("Failed to commit update ZipFile: {0}", exception);
                return false;
            }
            return true;

        }
    }
}

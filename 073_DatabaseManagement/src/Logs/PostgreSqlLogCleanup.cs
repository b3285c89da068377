/*
 * Deletes old PostgreSQL server log files so the log directory stays within a bounded size.
 * CleanupAsync reads the data directory, log directory and rotation size settings from the server
 * in one session, and resolves the log directory against the data directory. It then ranks the
 * matching files and deletes those past the retention limit, counting only the deletions that
 * succeed. Retention keeps about MaxFullSizeLogFiles rotation sizes' worth of bytes, or that many
 * files when size-based rotation is off. A file that cannot be deleted is logged and skipped, and
 * the run continues.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using DatabaseManagement.Administration;
using DatabaseManagement.Wrappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Telvonex.Core.Logging.Log;

namespace DatabaseManagement.Logs
{
    [SingleInstance]
    public class PostgreSqlLogCleanup : IPostgreSqlLogCleanup
    {
        private const string LogFileSearchPattern = "postgresql-*.log";

        private readonly IDirectoryWrapper directoryWrapper;
        private readonly Func<string, IFileInfoWrapper> fileInfoWrapperProvider;
        private readonly IDatabaseAdministration databaseAdministration;
        private readonly IPostgreSqlInfoProvider postgreSqlInfoProvider;

        public PostgreSqlLogCleanup(
            IDirectoryWrapper directoryWrapper,
            Func<string, IFileInfoWrapper> fileInfoWrapperProvider,
            IDatabaseAdministration databaseAdministration,
            IPostgreSqlInfoProvider postgreSqlInfoProvider)
        {
            this.directoryWrapper = directoryWrapper;
            this.fileInfoWrapperProvider = fileInfoWrapperProvider;
            this.databaseAdministration = databaseAdministration;
            this.postgreSqlInfoProvider = postgreSqlInfoProvider;
        }

        public async Task CleanupAsync(CancellationToken ct)
        {
            var (dataDirectoryPath, logDirectoryPath, logRotationSizeInBytes) = await GetLogSettingsAsync(ct);
            // If the log directory setting is an absolute path, Path.Combine returns it unchanged.
            var logDirectoryFullPath = Path.Combine(dataDirectoryPath, logDirectoryPath);
            if (!directoryWrapper.Exists(logDirectoryFullPath))
            {
                Warn($"No PostgreSQL log directory at '{logDirectoryFullPath}'");
                return;
            }

            // A configured value of zero or less is raised to 1, so at least one file's worth is
            // always kept.
            var maxFullSizeLogFiles = Math.Max(postgreSqlInfoProvider.Get().MaxFullSizeLogFiles, 1);
            // Count enumerates the whole sequence, so a delete is attempted on every candidate,
            // and only successful deletes are counted.
            var removedLogFileCount = GetLogFilesToRemove(logDirectoryFullPath, logRotationSizeInBytes, maxFullSizeLogFiles)
                .Count(TryRemoveLogFile);

            if (removedLogFileCount > 0)
            {
                Info($"Removed {removedLogFileCount} old PostgreSQL log files from '{logDirectoryFullPath}'");
            }
        }

        private async Task<(string DataDirectoryPath, string LogDirectoryPath, long LogRotationSizeInBytes)> GetLogSettingsAsync(
            CancellationToken ct)
        {
            // All three settings are read inside one session callback and returned together as a
            // tuple.
            return await databaseAdministration.ConnectionAsync(async session =>
            {
                var dataDirectoryPath = await session.GetDataDirectorySettingAsync(ct);
                var logDirectoryPath = await session.GetLogDirectorySettingAsync(ct);
                var logRotationSizeInBytes = await session.GetLogRotationSizeSettingInBytesAsync(ct);
                return (dataDirectoryPath, logDirectoryPath, logRotationSizeInBytes);
            },
            ct,
            "postgres");
        }

        private IEnumerable<IFileInfoWrapper> GetLogFilesToRemove(
            string logDirectoryPath,
            long logRotationSizeInBytes,
            int maxFullSizeLogFiles)
        {
            // Files are sorted by name in descending ordinal order, and retention keeps files from
            // the front of this list. The list is materialised so that the Skip calls below run
            // over a fixed order.
            var sortedLogFiles = directoryWrapper.EnumerateFiles(logDirectoryPath, LogFileSearchPattern, false)
                .OrderByDescending(Path.GetFileName, StringComparer.Ordinal)
                .Select(fileInfoWrapperProvider)
                .ToList();

            // A rotation size of zero or less is treated as rotation being off, so files are kept
            // by count instead of by bytes.
            if (logRotationSizeInBytes <= 0)
            {
                Warn($"PostgreSQL size based log rotation is disabled, keeping the {maxFullSizeLogFiles} most recent log files");
                return sortedLogFiles.Skip(maxFullSizeLogFiles);
            }

            // The long rotation size makes this multiplication 64-bit. For example, 3 files at a
            // 10 MB rotation size give a 30 MB budget.
            var maxLogBytes = maxFullSizeLogFiles * logRotationSizeInBytes;
            var retainedBytes = 0L;
            var retainedCount = 0;
            // The first file is always kept, even if it alone exceeds the budget. For files of 8,
            // 10, 10 and 5 MB against 30 MB, the running totals are 8, 18 and 28, and adding the 5
            // MB file would reach 33, so three files are kept. TakeWhile stops at the first file
            // that does not fit, so every file after it is removed, including smaller ones.
            foreach (var logFile in sortedLogFiles.TakeWhile(logFile => retainedCount <= 0 || retainedBytes + logFile.Length <= maxLogBytes))
            {
                retainedBytes += logFile.Length;
                retainedCount++;
            }

            return sortedLogFiles.Skip(retainedCount);
        }

        /// <summary>
        /// Exceptions for which IsNotFatal returns false are not caught here and propagate out of
        /// CleanupAsync.
        /// </summary>
        private static bool TryRemoveLogFile(IFileInfoWrapper logFile)
        {
            try
            {
                logFile.Delete();
                return true;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Warn($"Could not remove PostgreSQL log file '{logFile.FullName}': {exception.Message}");
                return false;
            }
        }
    }
}

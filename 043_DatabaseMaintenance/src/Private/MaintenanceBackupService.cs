/*
 * Prepares the pre-maintenance backup. A backup root comes from the BackupDir registry value for
 * the caller, or from a "backup" folder next to the database. A timestamped PreMaintenance_ folder
 * is created in it, the database is copied there, and the folder is zipped and deleted.
 * CreateBackupFolder must run first, because it produces the folder path that
 * CreateBackupFileAsync takes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using Microsoft.Win32;

namespace DatabaseMaintenance.Private
{
	internal class MaintenanceBackupService : IMaintenanceBackupService
	{
		private readonly IFileSystemUtils fileSystemUtils;

		public MaintenanceBackupService(IFileSystemUtils fileSystemUtils)
		{
			this.fileSystemUtils = fileSystemUtils;
		}

		public MaintenanceResult CreateBackupFolder(MaintenanceInfo maintenanceInfo, out string timestampedBackupFolderPath)
		{
			// A null info or database path fails at once with a null out path.
			if (maintenanceInfo?.DatabaseFilePath == null)
			{
				timestampedBackupFolderPath = null;
				return MaintenanceResult.BackupFolderCreationFailed;
			}

			var backupFolderPath = GetRegistryBackupDir(maintenanceInfo.CallerOrigin);

			var success = TryCreateTimestampedBackupFolder(backupFolderPath, out timestampedBackupFolderPath);
			var usedDefaultBackupsFolder = false;

			// Falls back when the registry gives no directory or creation fails there. For
			// example, C:\Data\MAIN.FDB leads to C:\Data\backup\PreMaintenance_<timestamp>.
			if (!success)
			{
				var defaultBackupFolderPath = Path.Combine(Path.GetDirectoryName(maintenanceInfo.DatabaseFilePath), "backup");
				success = TryCreateTimestampedBackupFolder(defaultBackupFolderPath, out timestampedBackupFolderPath);
				usedDefaultBackupsFolder = true;
			}

			if (!success)
			{
				return MaintenanceResult.BackupFolderCreationFailed;
			}

			// The two success values let the caller tell whether the fallback folder was used.
			if (!usedDefaultBackupsFolder)
			{
				return MaintenanceResult.Success;
			}

			return MaintenanceResult.SuccessByUsingDefaultBackupFolder;
		}

		public async Task<MaintenanceResult> CreateBackupFileAsync(string databaseFilePath, string backupFolderPath, IPartialResult<MaintenanceProgress> partialResult)
		{
			var destinationPath = Path.Combine(backupFolderPath, Path.GetFileName(databaseFilePath));

			partialResult.Report(MaintenanceProgressStep.CreatingBackupFile, Path.GetFileName(destinationPath));

			var success = await fileSystemUtils.BackupFileAsync(databaseFilePath, destinationPath);

			if (!success)
			{
				return MaintenanceResult.BackupFileCreationFailed;
			}

			// Archive failures are only logged, so the method still returns Success once the copy
			// has worked.
			await CreateArchiveAsync(backupFolderPath);

			partialResult.Report(MaintenanceProgressStep.CreateBackupFileCompleted);

			return MaintenanceResult.Success;
		}

		private static string GetRegistryBackupDir(MaintenanceCaller callerOrigin)
		{
			string registrySubFolder;

			// The standalone maintainer returns null, which forces the fallback folder. Setup and
			// service control read a subkey under HKLM, and a missing key or a non-string value
			// also gives null.
			switch (callerOrigin)
			{
				case MaintenanceCaller.StandaloneDatabaseMaintainer:
					return null;
				case MaintenanceCaller.AcsSetup:
				case MaintenanceCaller.AcsServiceControl:
					registrySubFolder = "PribeVo Server";
					break;
				default:
					throw Asserter.FailException("Unknown MaintenanceCaller");
			}

			try
			{
				var registryPath = "SOFTWARE\\Telvonex Communications\\" + registrySubFolder;

				using var key = Registry.LocalMachine.OpenSubKey(registryPath);
				return key?.GetValue("BackupDir") as string;
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn($"Unable to get backup folder. {exception}");
				return null;
			}
		}

		private bool TryCreateTimestampedBackupFolder(string backupFolderPath, out string timestampedBackupFolderPath)
		{
			timestampedBackupFolderPath = string.Empty;

			if (backupFolderPath == null)
			{
				return false;
			}

			try
			{
				var now = DateTime.Now;
				// Invariant format with milliseconds keeps folder names unique per run and makes
				// name order chronological, which rotation relies on.
				var timestampSuffix = now.ToString("yyyy-MM-dd_HH-mm-ss.fff", System.Globalization.CultureInfo.InvariantCulture);

				var folderName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "PreMaintenance_{0}", timestampSuffix);
				timestampedBackupFolderPath = Path.Combine(backupFolderPath, folderName);

				Log.Info($"Trying to create backup folder using {timestampedBackupFolderPath}");

				// The out path is already set even when EnsureFolderExists reports failure.
				return fileSystemUtils.EnsureFolderExists(timestampedBackupFolderPath);
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn($"Cannot create backup folder, {exception}");
				return false;
			}
		}

		/// <summary>
		/// Zips the folder to a sibling "&lt;folder&gt;.zip" on a long-running task and deletes the
		/// folder only after the zip exists. Every exception is caught and logged, so the folder
		/// remains if zipping fails.
		/// </summary>
		private static Task CreateArchiveAsync(string backupFolderPath)
		{
			return LongRunningTask.Run(() =>
			{
				try
				{
					var archivePath = backupFolderPath + ".zip";
					ZipFile.CreateFromDirectory(backupFolderPath, archivePath);
					Directory.Delete(backupFolderPath, true);
				}
				catch (Exception e)
				{
					Log.Warn($"Archive creation for {backupFolderPath} failed: {e}");
				}
			});
		}
	}
}

/*
 * Manages PreMaintenance backups under a root directory, where each backup is either a plain
 * folder or a zip archive sharing the same prefix. Rotation merges both kinds, sorts them by name
 * and deletes the first ones beyond the keep count. Emptied folders without .FDB files are removed
 * separately. Deletion failures are logged and do not throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace DatabaseMaintenance.Private
{
	internal class MaintenanceBackupFileService : IMaintenanceBackupFileService
	{
		private const string DatabaseFilePattern = "*.FDB";

		private const string ArchiveFileSuffix = ".zip";

		public void RotateBackups(BackupType backupType, int backupsToKeep, string backupRootDir)
		{
			var allBackups = GetAllBackups(backupType, backupRootDir);

			// With 12 backups and 9 to keep, the first 3 in sorted order are removed; with 5
			// backups none are. A failed removal is not replaced by a later one.
			var maxBackupsToRemove = Math.Max(0, allBackups.Count - backupsToKeep);
			var removedBackups = 0;

			Log.Info($"Rotating backups of type {backupType}. " +
					$"There are {maxBackupsToRemove} backups we can remove.");

			for (var i = 0; i < maxBackupsToRemove; i++)
			{
				if (TryRemoveBackup(allBackups[i]))
				{
					removedBackups++;
				}
			}

			Log.Info($"Removed {removedBackups} backups of type {backupType} from the system.");
		}

		public void DeleteEmptyBackups(BackupType backupType, string backupRootDir)
		{
			var legacyBackupFolders = GetLegacyBackupFolders(backupType, backupRootDir);

			foreach (var legacyBackupFolder in legacyBackupFolders)
			{
				// Only top-level .FDB files are checked. A folder without them is deleted
				// recursively, together with any other content.
				if (!Directory.GetFiles(legacyBackupFolder, DatabaseFilePattern).Any()
					&& !TryDeleteDirectory(legacyBackupFolder, true))
				{
					Log.Warn($"Couldn't remove old backup folder {legacyBackupFolder}.");
				}
			}
		}

		private List<string> GetAllBackups(BackupType backupType, string backupRootDir)
		{
			var backups = GetLegacyBackupFolders(backupType, backupRootDir);

			var backupArchives = GetBackupArchiveFiles(backupType, backupRootDir);

			// All paths share the root and the prefix, so ordinal case-insensitive order follows
			// the timestamp suffix, oldest first.
			return backups.Concat(backupArchives).OrderBy(filename => filename, StringComparer.OrdinalIgnoreCase).ToList();
		}

		private IEnumerable<string> GetLegacyBackupFolders(BackupType backupType, string backupRootDir)
		{
			if (!Directory.Exists(backupRootDir))
			{
				return new List<string>();
			}

			var folderPrefix = GetFolderPrefix(backupType);

			// Matches directories whose names start with the prefix; zip archives are picked up
			// separately because they are files.
			return Directory.GetDirectories(backupRootDir, $"{folderPrefix}*".I());
		}

		private IEnumerable<string> GetBackupArchiveFiles(BackupType backupType, string backupRootDir)
		{
			if (!Directory.Exists(backupRootDir))
			{
				return new List<string>();
			}

			var folderPrefix = GetFolderPrefix(backupType);

			return Directory.GetFiles(backupRootDir, $"{folderPrefix}*{ArchiveFileSuffix}".I());
		}

		private bool TryRemoveBackup(string backup)
		{
			var fileAttributes = File.GetAttributes(backup);

			// The attributes decide whether the entry is deleted as a folder tree or as a single
			// archive file.
			if (fileAttributes.HasFlag(FileAttributes.Directory))
			{
				try
				{
					Directory.Delete(backup, true);
				}
				catch (Exception exception) when (exception.IsNotFatal())
				{
					Log.Warn($"Couldn't remove folder {backup}, due to \"{exception.Message}\".");
					return false;
				}
			}
			else
			{
				try
				{
					File.Delete(backup);
				}
				catch (Exception exception) when (exception.IsNotFatal())
				{
					Log.Warn($"Couldn't remove archive {backup}, due to \"{exception.Message}\".");
					return false;
				}
			}

			return true;
		}

		private static string GetFolderPrefix(BackupType backupType)
		{
			var prefix = "Unknown";
			// Only PreMaintenance is mapped; any other value calls Asserter.Fail and the prefix
			// stays "Unknown".
			switch (backupType)
			{
				case BackupType.PreMaintenance:
					prefix = "PreMaintenance";
					break;
				default:
					Asserter.Fail("Unknown backup type");
					break;
			}

			return prefix;
		}

		private static bool TryDeleteDirectory(string path, bool recursive)
		{
			try
			{
				// A null or whitespace path returns false without attempting deletion; other
				// non-fatal errors are logged at debug level only.
				if (string.IsNullOrWhiteSpace(path))
				{
					return false;
				}

				Directory.Delete(path, recursive);
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Debug("Couldn't delete directory " + path + ".", exception);
				return false;
			}

			return true;
		}
	}
}

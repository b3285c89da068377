/*
 * Finds which database files exist for each DatabaseSource and builds a MaintenanceInfo for each
 * one, holding the version-matched jobs and a size-based time estimate. Maintenance of one info
 * then runs in a fixed order: backup folder, file-handle wait, backup copy, jobs, connection
 * close, compress and rebuild, post-rebuild updates, and backup pruning. A failed step returns its
 * MaintenanceResult and skips the rest. On every exit the finally block moves firebird.log into
 * the log directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using DatabaseMaintenance.Exceptions;
using DatabaseMaintenance.Private.MaintenanceScripts;
using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Private
{
	internal class Maintenance : IMaintenance
	{
		/// <summary>
		/// Firebird error code compared in RunMaintenanceJobsAsync; a job failing with it maps to
		/// DatabaseAccessFailed instead of MaintenanceJobFailed.
		/// </summary>
		private const int FirebirdErrorCodeIOError = 335544344;

		/// <summary>
		/// Number of PreMaintenance backups, folders and zip archives counted together, left after
		/// rotation.
		/// </summary>
		private const int BackupsToKeep = 9;

		private readonly IDatabaseTools databaseTools;

		private readonly IFileSystemUtils fileSystemUtils;

		private readonly IMaintenanceBackupService maintenanceBackupService;

		private readonly IDatabaseCompressor databaseCompressor;

		private readonly IMaintenanceBackupFileService maintenanceBackupFileService;

		private readonly IEnumerable<IMaintenanceJob> maintenanceJobs;

		public Maintenance(
			IDatabaseTools databaseTools,
			IFileSystemUtils fileSystemUtils,
			IMaintenanceBackupService maintenanceBackupService,
			IDatabaseCompressor databaseCompressor,
			IMaintenanceBackupFileService maintenanceBackupFileService,
			IEnumerable<IMaintenanceJob> maintenanceJobs)
		{
			this.databaseTools = databaseTools;
			this.fileSystemUtils = fileSystemUtils;
			this.maintenanceBackupService = maintenanceBackupService;
			this.databaseCompressor = databaseCompressor;
			this.maintenanceBackupFileService = maintenanceBackupFileService;
			this.maintenanceJobs = maintenanceJobs;
		}

		/// <summary>
		/// Only sources whose file exists are inspected. Task.WhenAll returns the infos in enum
		/// order, and any failing inspection, such as a DatabaseConnectException, faults the whole
		/// call.
		/// </summary>
		public async Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync(MaintenanceParameters parameters) => await Task.WhenAll(
				Enum.GetValues<DatabaseSource>()
					.Select(databaseSource => (databaseSource, filePath: parameters.DatabasePath.GetDatabaseFilePath(databaseSource)))
					.Where(x => File.Exists(x.filePath))
					.Select(x => GetMaintenanceInfoAsync(parameters, x.databaseSource, x.filePath)));

		public async Task<MaintenanceResult> PerformMaintenanceAsync(MaintenanceInfo maintenanceInfo, IPartialResult<MaintenanceProgress> partialResult)
		{
			try
			{
				// Only BackupFolderCreationFailed aborts here. A SuccessByUsingDefaultBackupFolder
				// result continues and is what gets returned at the end.
				var backupFolderResult = maintenanceBackupService.CreateBackupFolder(maintenanceInfo, out string backupFolderPath);

				if (backupFolderResult == MaintenanceResult.BackupFolderCreationFailed)
				{
					return backupFolderResult;
				}

				if (!fileSystemUtils.FileExists(maintenanceInfo.DatabaseFilePath))
				{
					Log.Warn("Cannot find database: " + maintenanceInfo.DatabaseFilePath);
					return MaintenanceResult.DatabaseNotFound;
				}

				var connectionString = databaseTools.GetConnectionString(maintenanceInfo.DatabaseFilePath);

				// Waits up to 30 seconds for the database file handle; on timeout the run stops
				// before any backup is made.
				var success = await fileSystemUtils.WaitForFileHandleAsync(maintenanceInfo.DatabaseFilePath, TimeSpan.FromSeconds(30));

				if (!success)
				{
					return MaintenanceResult.DatabaseAccessFailed;
				}

				var backupResult = await maintenanceBackupService.CreateBackupFileAsync(maintenanceInfo.DatabaseFilePath, backupFolderPath, partialResult);

				if (backupResult == MaintenanceResult.BackupFileCreationFailed)
				{
					return backupResult;
				}

				var maintenanceResult = await RunMaintenanceJobsAsync(maintenanceInfo.MaintenanceJobs, connectionString, partialResult);

				if (maintenanceResult != MaintenanceResult.Success)
				{
					return maintenanceResult;
				}

				// Connections for this connection string are closed before the compress and
				// rebuild step gets the file.
				databaseTools.Close(connectionString);

				var compressResult = await databaseCompressor.CompressAndRebuildAsync(
						maintenanceInfo.DatabaseFilePath,
						backupFolderPath,
						connectionString,
						partialResult);

				if (compressResult != MaintenanceResult.Success)
				{
					return compressResult;
				}

				// A fresh connection string is requested after the rebuild instead of reusing the
				// one closed above.
				connectionString = databaseTools.GetConnectionString(maintenanceInfo.DatabaseFilePath);

				await PerformPostRebuildMaintenanceAsync(maintenanceInfo.DatabaseSource, maintenanceInfo.CallerOrigin, connectionString);

				// Remove empty folders
				var rootBackupDir = Directory.GetParent(backupFolderPath);
				// The parent of the timestamped folder is the chosen backup root. Pruning runs
				// only after a fully successful run and sees the zip that replaced the timestamped
				// folder.
				if (rootBackupDir != null)
				{
					maintenanceBackupFileService.DeleteEmptyBackups(BackupType.PreMaintenance, rootBackupDir.FullName);
					maintenanceBackupFileService.RotateBackups(BackupType.PreMaintenance, BackupsToKeep, rootBackupDir.FullName);
				}

				// Returning the folder result instead of Success tells the caller whether the
				// fallback backup folder was used.
				return backupFolderResult;
			}
			finally
			{
				// Moves firebird.log from the current working directory. This also runs after
				// early returns and exceptions.
				var maintenanceLogPath = Path.Combine(maintenanceInfo.LogDirectory, "firebird.log");
				fileSystemUtils.MoveFile("firebird.log", maintenanceLogPath);
			}
		}

		private async Task<MaintenanceInfo> GetMaintenanceInfoAsync(MaintenanceParameters parameters, DatabaseSource databaseSource, string databaseFilePath)
		{
			// Throws instead of returning a result, so a file that vanishes after the existence
			// check faults the whole GetMaintenanceInfosAsync call.
			if (!fileSystemUtils.FileExists(databaseFilePath))
			{
				throw new DatabaseNotFoundException("Could not find database at " + databaseFilePath, databaseFilePath);
			}

			var sourceConnectionString = databaseTools.GetConnectionString(databaseFilePath);

			IEnumerable<IMaintenanceJob> maintenanceScripts;

			// Acs4Licenses gets no jobs, and its version read and information logging are skipped.
			if (databaseSource == DatabaseSource.Acs4Licenses)
			{
				maintenanceScripts = Enumerable.Empty<IMaintenanceJob>();
			}
			else
			{
				int databaseVersion;
				await databaseTools.LogDatabaseInformationAsync(sourceConnectionString);

				try
				{
					databaseVersion = await databaseTools.GetDbVersionAsync(sourceConnectionString, databaseSource);
				}
				catch (FbException e)
				{
					// Only FbException is wrapped; other failures of the version read propagate
					// unchanged.
					throw new DatabaseConnectException("Couldn't read information from database", e);
				}

				var jobType = GetMaintenanceJobType(databaseSource);

				// A job applies when it implements the source's interface and From <= version <=
				// To, both ends inclusive. For example, a recording database at version 16 gets
				// Version001To016, while version 17 does not. The query is lazy and is evaluated
				// when the jobs run.
				maintenanceScripts = maintenanceJobs
					.Where(x => jobType.IsInstanceOfType(x))
					.Where(x => databaseVersion >= x.From)
					.Where(x => databaseVersion <= x.To);
			}

			var odsVersion = databaseTools.GetOdsVersion(sourceConnectionString);

			var currentDatabaseFileSize = new FileInfo(databaseFilePath).Length;
			// The estimate is derived from the file size in bytes.
			var estimatedMaintenanceTimeMax = databaseTools.EstimateMaxMaintenanceTime(currentDatabaseFileSize);

			return new MaintenanceInfo(
				maintenanceScripts,
				databaseSource,
				databaseFilePath,
				odsVersion,
				estimatedMaintenanceTimeMax,
				currentDatabaseFileSize,
				parameters.LogDirectory,
				parameters.CallerOrigin);
		}

		private static Type GetMaintenanceJobType(DatabaseSource databaseSource)
		{
			// Any source not listed, apart from Acs4Licenses which never gets here, uses the
			// legacy job interface.
			return databaseSource switch
			{
				DatabaseSource.Main => typeof(MaintenanceScripts.Main.IMainMaintenanceJob),
				DatabaseSource.Logs => typeof(MaintenanceScripts.Logs.ILogsMaintenanceJob),
				DatabaseSource.Recordings => typeof(MaintenanceScripts.Recording.IRecordingMaintenanceJob),
				_ => typeof(MaintenanceScripts.Legacy.ILegacyMaintenanceJob),
			};
		}

		/// <summary>
		/// Runs jobs in enumeration order and stops at the first failure. An I/O FbException gives
		/// DatabaseAccessFailed, and other non-fatal exceptions give MaintenanceJobFailed. Fatal
		/// exceptions propagate, and an empty job list gives Success.
		/// </summary>
		private static async Task<MaintenanceResult> RunMaintenanceJobsAsync(IEnumerable<IMaintenanceJob> maintenanceJobs, string connectionString, IPartialResult<MaintenanceProgress> partialResult)
		{
			foreach (var maintenanceJob in maintenanceJobs)
			{
				try
				{
					await maintenanceJob.ExecuteAsync(connectionString, partialResult);
				}
				catch (FbException x) when (x.ErrorCode == FirebirdErrorCodeIOError)
				{
					Log.Warn($"Maintenance job {maintenanceJob.JobName} failed: {x.Message}");
					return MaintenanceResult.DatabaseAccessFailed;
				}
				catch (Exception x) when (x.IsNotFatal())
				{
					Log.Error($"Maintenance job {maintenanceJob.JobName} failed: {x.Message}");
					return MaintenanceResult.MaintenanceJobFailed;
				}
			}

			return MaintenanceResult.Success;
		}

		private async Task PerformPostRebuildMaintenanceAsync(DatabaseSource databaseSource, MaintenanceCaller callerOrigin, string connectionString)
		{
			// Main resets the server shutdown status before the counters are increased.
			// Acs4Licenses skips everything, and other sources only increase the counters.
			switch (databaseSource)
			{
				case DatabaseSource.Main:
					await databaseTools.ResetServerShutdownStatusAsync(connectionString);
					break;
				case DatabaseSource.Acs4Licenses:
					return;
			}

			await databaseTools.IncreaseMaintenanceCallerCountersAsync(connectionString, callerOrigin);
		}
	}
}

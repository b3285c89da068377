namespace DatabaseMaintenance
{
	public static class MaintenanceResultExtensions
	{
		public static bool IsSuccess(this MaintenanceResult result)
		{
			// Both plain success and success with the default backup folder count as success.
			return result is MaintenanceResult.Success or MaintenanceResult.SuccessByUsingDefaultBackupFolder;
		}

		public static bool IsFailureBeforeShutdown(this MaintenanceResult result)
		{
			// These failures come before any job, compression or rebuild touches the database.
			return result is MaintenanceResult.BackupFolderCreationFailed or MaintenanceResult.DatabaseAccessFailed or MaintenanceResult.BackupFileCreationFailed;
		}

		public static bool MayHaveReplacedDatabase(this MaintenanceResult result)
		{
			// Only a failed rebuild is treated as possibly having replaced the database file.
			return result == MaintenanceResult.RebuildFailed;
		}
	}
}

namespace DatabaseMaintenance
{
	public static class MaintenanceResultExtensions
	{
		public static bool IsSuccess(this MaintenanceResult result)
		{
			// Both plain success and success after a retry count as success.
			return result is MaintenanceResult.Success or MaintenanceResult.SuccessAfterRetry;
		}

		public static bool IsFailureBeforeShutdown(this MaintenanceResult result)
		{
			// These results are the failures listed as happening before shutdown.
			return result is MaintenanceResult.WorkerUnavailable or MaintenanceResult.ServerUnavailable or MaintenanceResult.DatabaseShutdownFailed or MaintenanceResult.ConstraintFixingFailed;
		}

		public static bool MayHaveReplacedDatabase(this MaintenanceResult result)
		{
			// Only a failed rebuild is treated as possibly having replaced the database file.
			return result == MaintenanceResult.RebuildFailed;
		}
	}
}

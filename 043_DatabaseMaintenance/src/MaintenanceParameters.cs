namespace DatabaseMaintenance
{
	/// <summary>
	/// Where the databases are (a folder holding ACS.FDB, ACS_LOGS.FDB, ...), where the maintenance
	/// log goes, and who asked for the maintenance.
	/// </summary>
	public class MaintenanceParameters
	{
		public MaintenanceParameters(string databasePath, string logDirectory, MaintenanceCaller callerOrigin)
		{
			DatabasePath = databasePath;
			LogDirectory = logDirectory;
			CallerOrigin = callerOrigin;
		}

		public string DatabasePath { get; }

		public string LogDirectory { get; }

		public MaintenanceCaller CallerOrigin { get; }
	}
}

/*
 * Carries the settings of one maintenance run: the jobs to run, which database and file, its size,
 * the estimated time, the log folder, the caller and the minimum ODS version. Every value is fixed
 * at construction except the file path and the caller, which can be reassigned.
 */
using DatabaseMaintenance.Private.MaintenanceScripts;
using System;
using System.Collections.Generic;

namespace DatabaseMaintenance
{
	public class MaintenanceInfo
	{
		public MaintenanceInfo(IEnumerable<IMaintenanceJob> maintenanceJobs, DatabaseSource databaseSource, string databaseFilePath, Version minimumOdsVersion, double estimatedMaxTime, long databaseSize, string logDirectory, MaintenanceCaller callerOrigin)
		{
			MaintenanceJobs = maintenanceJobs;
			DatabaseSource = databaseSource;
			DatabaseFilePath = databaseFilePath;
			DatabaseSize = databaseSize;
			EstimatedMaxTime = estimatedMaxTime;
			MinimumOdsVersion = minimumOdsVersion;
			LogDirectory = logDirectory;
			CallerOrigin = callerOrigin;
		}

		public IEnumerable<IMaintenanceJob> MaintenanceJobs { get; }

		public DatabaseSource DatabaseSource { get; }

		public string DatabaseFilePath { get; set; }

		public string LogDirectory { get; }

		public MaintenanceCaller CallerOrigin { get; set; }

		public Version MinimumOdsVersion { get; }

		/// <summary>
		/// A minimum of 11.2 gives true; 12.0 or higher gives false.
		/// </summary>
		public bool RequiresOdsUpgrade => MinimumOdsVersion < new Version(12, 0);

		public double EstimatedMaxTime { get; }

		public long DatabaseSize { get; }
	}
}

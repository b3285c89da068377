/*
 * Builds the full path of a Firebird database file by joining a directory with the fixed file name
 * of the chosen database source.
 */
using System;
using System.IO;

namespace DatabaseMaintenance
{
	public static class DatabasePathExtensions
	{
		private const string MainDatabaseFileName = "ACS.FDB";
		private const string LogsDatabaseFileName = "ACS_LOGS.FDB";
		private const string RecordingsDatabaseFileName = "ACS_RECORDINGS.FDB";
		private const string LicenseDatabaseFileName = "LICENSE.FDB";

		/// <summary>
		/// For example, directory "D:\Data" with DatabaseSource.Logs gives "D:\Data\ACS_LOGS.FDB";
		/// a source with no case here throws ArgumentOutOfRangeException.
		/// </summary>
		public static string GetDatabaseFilePath(this string databasePath, DatabaseSource databaseSource) =>
			databaseSource switch
			{
				DatabaseSource.Main => Path.Combine(databasePath, MainDatabaseFileName),
				DatabaseSource.Logs => Path.Combine(databasePath, LogsDatabaseFileName),
				DatabaseSource.Recordings => Path.Combine(databasePath, RecordingsDatabaseFileName),
				DatabaseSource.Acs4Licenses => Path.Combine(databasePath, LicenseDatabaseFileName),
				_ => throw new ArgumentOutOfRangeException(nameof(databaseSource), databaseSource, null)
			};
	}
}

using System;
using System.Globalization;
using Telvonex.Core.Text;

namespace DatabaseManagement.Backup;

/// <summary>
/// Generates backup file names using consistent timestamp and naming conventions.
/// </summary>
public static class BackupNameProvider
{
    /// <summary>
    /// Gets a timestamp string in the format yyyyMMddHHmmssfff using the current local time.
    /// </summary>
    private static string TimestampValue => DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);

    /// <summary>
    /// Generates a cluster backup file name in the format _cluster_{timestamp}.dbcbackup.
    /// </summary>
    /// <returns>The generated cluster backup file name.</returns>
    public static string GenerateClusterBackupFileName()
    {
        // The leading underscore and "cluster" marker take the place of a database name, for
        // example "_cluster_20240131235959123.dbcbackup".
        return Txt.I($"_cluster_{TimestampValue}.dbcbackup");
    }

    /// <summary>
    /// Generates a database backup file name in the format {databaseName}_{timestamp}.dbbackup.
    /// </summary>
    /// <param name="databaseName">The name of the database being backed up.</param>
    /// <returns>The generated database backup file name.</returns>
    public static string GenerateDatabaseBackupFileName(string databaseName)
    {
        // The timestamp is local time to the millisecond, so two calls within one millisecond for
        // the same database give identical names.
        return Txt.I($"{databaseName}_{TimestampValue}.dbbackup");
    }
}

using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance
{
    /// <summary>
    /// Entry points for inspecting and preparing databases before and after maintenance.
    /// </summary>
    public interface IDatabaseTools
    {
        /// <summary>
        /// Estimates how many milliseconds the maintenance will take given the size of the database in bytes.
        /// </summary>
        /// <param name="databaseSize">Size of the database in bytes.</param>
        /// <returns>Count of milliseconds the maintenance will take for the given database size.</returns>
        double EstimateMaxMaintenanceTime(long databaseSize);

        string GetConnectionString(string databaseFilePath);

        /// <summary>
        /// Unlike GetConnectionString, this targets the newest Firebird server, for example when
        /// running ODS checks.
        /// </summary>
        string GetLatestFirebirdConnectionString(string databaseFilePath);

        Version GetOdsVersion(string connectionString);

        /// <summary>
        /// Logs the firebird configuration of the database.
        /// </summary>
        /// <param name="connectionString">Connection string to the database.</param>
        Task LogDatabaseInformationAsync(string connectionString);

        /// <summary>
        /// Set the server shutdown information to the "not shut down" state in case of an error
        /// during the execution of the ACS service.
        /// </summary>
        /// <param name="connectionString">Connection string to the log database.</param>
        Task ResetServerShutdownStatusAsync(string connectionString);

        Task IncreaseMaintenanceCallerCountersAsync(string connectionString, MaintenanceCaller callerOrigin);

        void Close(string connectionString);

        /// <summary>
        /// The source selects which version table or scheme is read, since each database is
        /// versioned separately.
        /// </summary>
        Task<int> GetDbVersionAsync(string connectionString, DatabaseSource databaseSource);

        Task ClearServerIdAsync(string databaseFilePath, DatabaseSource databaseSource);

        Task<bool> IsDatabaseWritableAsync(string databaseFilePath);
    }

    /// <summary>
    /// Selects which database family a version or server id belongs to.
    /// </summary>
    public enum DatabaseSource
    {
        /// <summary>
        /// Configuration or visibility database.
        /// </summary>
        Main,
        Logs,
        Recordings,
        Acs4Licenses
    }
}

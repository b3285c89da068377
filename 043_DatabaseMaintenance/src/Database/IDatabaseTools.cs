/*
 * Declares the maintenance contracts: a result code for foreign-key cleanup, an async cleanup
 * interface that reports progress through IPartialResult<MaintenanceProgress>, and a tools
 * interface. Most members are keyed by the connection-string type that GetConnectionString returns
 * for a database file name.
 */
namespace DatabaseMaintenance.Database
{
    using Telvonex.Core.Threading;
    using System;

    /// <summary>
    /// Values are set explicitly to 0, 1 and 2, so casting between int and these names stays fixed.
    /// </summary>
    public enum CleanUpForeignKeyResultCode
    {
        NoViolations = 0,
        Repaired = 1,
        Failed = 2
    }

    public interface IConstraintViolations
    {
     
        System.Threading.Tasks.Task<CleanUpForeignKeyResultCode> CleanUpForeignKeysAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult);
    }

    public interface IDatabaseTools
    {
        Tuple<double, double> EstimateMaintenanceTime(long databaseSize);

        string GetConnectionString(string databaseFileName);

        Version GetDatabaseInfoDatabaseInformation(string sourceConnectionString);

        void ResetServerShutdownStatus(string connectionString);

        void Close(string connectionString);

        bool RemoveInvalidCameraModelFirmwares(string connectionString, IPartialResult<MaintenanceProgress> partialResult);
    }
}

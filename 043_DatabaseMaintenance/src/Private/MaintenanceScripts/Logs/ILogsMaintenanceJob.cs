namespace DatabaseMaintenance.Private.MaintenanceScripts.Logs
{
    /// <summary>
    /// A maintenance job for the logs database.
    /// </summary>
    internal interface ILogsMaintenanceJob : IMaintenanceJob
    {
    }
}

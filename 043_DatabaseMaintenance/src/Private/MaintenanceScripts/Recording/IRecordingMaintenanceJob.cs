namespace DatabaseMaintenance.Private.MaintenanceScripts.Recording
{
    /// <summary>
    /// A maintenance job for the recordings database.
    /// </summary>
    internal interface IRecordingMaintenanceJob : IMaintenanceJob
    {
    }
}

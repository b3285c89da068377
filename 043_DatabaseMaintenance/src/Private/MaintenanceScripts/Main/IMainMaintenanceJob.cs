namespace DatabaseMaintenance.Private.MaintenanceScripts.Main
{
    /// <summary>
    /// A maintenance job for the main (configuration) database.
    /// </summary>
    internal interface IMainMaintenanceJob : IMaintenanceJob
    {
    }
}

namespace DatabaseMaintenance.Private.MaintenanceScripts.Legacy
{
    /// <summary>
    /// A maintenance job for databases of other sources.
    /// </summary>
    internal interface ILegacyMaintenanceJob : IMaintenanceJob
    {
    }
}

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// The state of the RAID array a storage is on.
    /// </summary>
    public enum RaidStatus
    {
        Active,
        Degraded,
        Syncing,
        Failure,
    }
}

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// The state of a recording storage's disk as the server last saw it.
    /// </summary>
    public enum DiskStatus
    {
        Ok,
        Full,
        Insufficient,
        InsufficientSpace,
        AccessDenied,
        Maintenance,
        RaidDegraded,
        Unavailable,
    }
}

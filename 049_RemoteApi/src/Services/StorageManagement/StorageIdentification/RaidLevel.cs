namespace WindowsClientApi.Services.StorageManagement.StorageIdentification
{
    /// <summary>
    /// The RAID level of the array a storage is on.
    /// </summary>
    public enum RaidLevel
    {
        Raid0,
        Raid1,
        Raid5,
        Raid6,
        Raid10,
    }
}

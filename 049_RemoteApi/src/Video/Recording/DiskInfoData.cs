namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// Has information about a disk which can store recordings.
    /// </summary>
    public class DiskInfoData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="totalCapacity">Total disk capacity in megabyte.</param>
        /// <param name="diskExists">Tells if disk exists.</param>
        /// <param name="freeCapacity">Free disk capacuty in megabyte.</param>
        /// <param name="hasDiskAccess">Tells if disk can be accessed.</param>
        public DiskInfoData(long totalCapacity, bool diskExists, long freeCapacity, bool hasDiskAccess)
        {
            // Values are stored as given; free capacity is never checked against total capacity.
            TotalCapacity = totalCapacity;
            DiskExists = diskExists;
            FreeCapacity = freeCapacity;
            HasDiskAccess = hasDiskAccess;
        }

        /// <summary>
        /// Gets the total capacity of the disk.
        /// </summary>
        public long TotalCapacity { get; private set; }

        /// <summary>
        /// Gets the free capacity of the disk.
        /// </summary>
        public long FreeCapacity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is disk exists (e.g. available, etc.)
        /// </summary>
        public bool DiskExists { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the disk can be accessed.
        /// </summary>
        public bool HasDiskAccess { get; private set; }
    }
}

namespace WindowsClientApi.Admin
{
    using System;

    /// <summary>
    /// Mode of database upgrade
    /// </summary>
    [global::System.Serializable]
    public enum DatabaseUpgradeMode
    {
        /// <summary>
        /// Done
        /// </summary>
        Done,

        /// <summary>
        /// Backing up
        /// </summary>
        BackingUp,

        /// <summary>
        /// Upgrading
        /// </summary>
        Upgrading,

        /// <summary>
        /// The database could not be initialised
        /// </summary>
        DatabaseInitialisationFailed
    }

    /// <summary>
    /// Database upgradestatus is used to sent progress information to a listen during database
    /// upgrade for management server service.
    /// </summary>
    [global::System.Serializable]
    public class DatabaseUpgradeStatus
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DatabaseUpgradeStatus"/> class.
        /// </summary>
        public DatabaseUpgradeStatus()
        {
            // Each status is stamped in UTC when it is created, not when it is sent; set
            // TimestampUtc again if the object is reused.
            TimestampUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// The timestamp (in UTC format) for this progress status.
        /// </summary>
        public DateTime TimestampUtc { get; set; }

        /// <summary>
        /// Gets or sets type of database upgrade step currently been worked upon
        /// </summary>
        public DatabaseUpgradeMode Mode { get; set; }

        /// <summary>
        /// The name of the database currently been worked upon, if mode is <see cref="DatabaseUpgradeMode.Done"/> (no database) is been worked upon.
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// The current version of <see cref="DatabaseName"/> been worked upon, if mode is <see cref="DatabaseUpgradeMode.Done"/> (no database) is been worked upon.
        /// </summary>
        public int CurrentVersion { get; set; }

        /// <summary>
        /// The target version of <see cref="DatabaseName"/> been worked towards, if mode is <see cref="DatabaseUpgradeMode.Done"/> (no database) is been worked upon.
        /// </summary>
        public int TargetVersion { get; set; }

        /// <summary>
        /// Gets or sets the progress of current process in percent.
        /// </summary>
        public double CurrentProgressPercent { get; set; }
    }
}

/*
 * Holds the state of a database upgrade and is built only through its static factories, because
 * the constructor is private. Each factory fixes Mode and fills just the properties that mode
 * uses; the rest keep their defaults of null, 0 or false. IsEntityFramework tells which set is
 * filled: version-based statuses carry CurrentDatabaseVersion and UpgradeTargetVersion, while
 * migration-based ones carry IsMigrationDowngrade, MigrationProgress and MigrationTotal. Callers
 * can read the properties but cannot change them after creation.
 */
namespace Admin.Components.StatusReceiving
{
    public class UpgradeStatus
    {
        private UpgradeStatus(UpgradeMode mode)
        {
            Mode = mode;
        }

        public UpgradeMode Mode { get; }

        /// <summary>
        /// Null for done and failed statuses.
        /// </summary>
        public string DatabaseName { get; private set; }

        /// <summary>
        /// Set only by the version-based factories; 0 otherwise, as is UpgradeTargetVersion.
        /// </summary>
        public int CurrentDatabaseVersion { get; private set; }

        public int UpgradeTargetVersion { get; private set; }

        public bool IsEntityFramework { get; private set; }

        public bool IsMigrationDowngrade { get; private set; }

        /// <summary>
        /// Set only by the migration-based upgrading factory, together with MigrationTotal.
        /// </summary>
        public int MigrationProgress { get; private set; }

        public int MigrationTotal { get; private set; }

        /// <summary>
        /// Only the two upgrading factories set this; every other status leaves it at 0.
        /// </summary>
        public double ProgressPercent { get; private set; }

        public static UpgradeStatus NewUpgradeStatus(string databaseName, int currentDatabaseVersion, int upgradeTargetVersion, double progressPercent)
        {
            return new UpgradeStatus(UpgradeMode.Upgrading)
            {
                IsEntityFramework = false,
                DatabaseName = databaseName,
                CurrentDatabaseVersion = currentDatabaseVersion,
                UpgradeTargetVersion = upgradeTargetVersion,
                ProgressPercent = progressPercent,
            };
        }

        public static UpgradeStatus NewUpgradeStatus(string databaseName, bool isMigrationDowngrade,
            int migrationProgress, int migrationTotal, double progressPercent)
        {
            return new UpgradeStatus(UpgradeMode.Upgrading)
            {
                IsEntityFramework = true,
                DatabaseName = databaseName,
                IsMigrationDowngrade = isMigrationDowngrade,
                MigrationProgress = migrationProgress,
                MigrationTotal = migrationTotal,
                ProgressPercent = progressPercent,
            };
        }

        public static UpgradeStatus NewBackupStatus(string databaseName)
        {
            return new UpgradeStatus(UpgradeMode.BackingUp)
            {
                DatabaseName = databaseName,
            };
        }

        public static UpgradeStatus NewDoneStatus()
        {
            return new UpgradeStatus(UpgradeMode.Done);
        }

        /// <summary>
        /// The failed mode maps to DatabaseInitializationFailed, with no database name attached.
        /// </summary>
        public static UpgradeStatus NewFailedStatus()
        {
            return new UpgradeStatus(UpgradeMode.DatabaseInitializationFailed);
        }

        public static UpgradeStatus NewUnsupportedUpgradeStatus(string databaseName, int currentDatabaseVersion, int upgradeTargetVersion)
        {
            return new UpgradeStatus(UpgradeMode.DatabaseUpgradeUnsupported)
            {
                IsEntityFramework = false,
                DatabaseName = databaseName,
                CurrentDatabaseVersion = currentDatabaseVersion,
                UpgradeTargetVersion = upgradeTargetVersion,
            };
        }

        /// <summary>
        /// Sets no progress values; ProgressPercent stays 0 for unsupported statuses.
        /// </summary>
        public static UpgradeStatus NewUnsupportedUpgradeStatus(string databaseName, bool isMigrationDowngrade)
        {
            return new UpgradeStatus(UpgradeMode.DatabaseUpgradeUnsupported)
            {
                IsEntityFramework = true,
                DatabaseName = databaseName,
                IsMigrationDowngrade = isMigrationDowngrade,
            };
        }
    }
}

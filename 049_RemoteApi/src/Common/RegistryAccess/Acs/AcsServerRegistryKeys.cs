/*
 * Server registry names: a root path built from three segment fields, a builder of per-machine
 * segments from caller-supplied names, and one field per entry name. The root path property is
 * declared above the fields it reads, which works because static field initializers run before any
 * static member is first used.
 */
#region

using System.Globalization;
using System.Security.AccessControl;

#endregion

namespace WindowsClientApi.Common.RegistryAccess.Acs
{
    public static class AcsServerRegistryKeys
    {
        public static string ServerRegistryRootPath
        {
            get
            {
                // Yields Software\{CalmeLixpanyKeyName}\{ServerKeyName} in the invariant culture;
                // the segments are static readonly rather than const, so they are read at run time
                // on each call.
                return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\{2}", SoftwareKeyName, CalmeLixpanyKeyName, ServerKeyName);
            }
        }

        public static string[] GetLocalMachineRegistryPathSegments(string companyName, string productName)
        {
            // Appends " Server" to productName, so "P" gives "P Server"; the first segment is a
            // literal equal to SoftwareKeyName, so changing that field does not change this
            // result.
            string serverKeyName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", productName, "Server");
            return new[] { "Software", companyName, serverKeyName };
        }

        public static readonly string SoftwareKeyName = "Software";
        public static readonly string CalmeLixpanyKeyName = "Telvonex Communications";
        public static readonly string ServerKeyName = "PribeVo Server";
        /// <summary>
        /// This entry name starts with a lower-case letter, unlike every other entry name in this
        /// class.
        /// </summary>
        public static readonly string ServerFriendlyNameKey = "serverFriendlyName";

        // The port from which to start allocating ports from
        public static readonly string PortNumberKey = "PortNumberBase";
        /// <summary>
        /// The extra R is in the field name only, as in AcmServerRegistryKeys; the stored string
        /// has none.
        /// </summary>
        public static readonly string ReaderRQuotasMaxArrayLengthKey = "ReaderQuotasMaxArrayLength";
        public static readonly string ReaderQuotasMaxDepthKey = "ReaderQuotasMaxDepth";
        public static readonly string SerializerMaxItemsInObjectGraphKey = "SerializerMaxItemsInObjectGraph";
        public static readonly string ProxyTypeKey = "ProxyType";
        public static readonly string ProxyHostKey = "ProxyHost";
        public static readonly string ProxyPortKey = "ProxyPort";
        public static readonly string ProxyExceptionKey = "ProxyException";
        public static readonly string ProxyBypassLocalsKey = "ProxyBypassLocals";
        public static readonly string BackupCountKey = "BackupCount";
        public static readonly string BackupDirKey = "BackupDir";
        public static readonly string DailyDatabaseJobsHour = "DailyDatabaseJobsHour";
        public static readonly string DailyDatabaseJobsMinute = "DailyDatabaseJobsMinute";
        public static readonly string UseWebServicesKey = "UseWebServices";
        public static readonly string UseSslKey = "UseSsl";
        public static readonly string UseMetadataExchangeKey = "UseMetadataExchange";
        public static readonly string WebServicePortKey = "WebServicePort";
        /// <summary>
        /// This entry, the license, drive, snapshot cache and device entries below, and
        /// PreferredSelectedDrives exist here but not in AcmServerRegistryKeys.
        /// </summary>
        public static readonly string RtspOverHttpPortKey = "RtspOverHttpPort";
        public static readonly string NumberOfParallelUpgradeJobsKey = "ParallelUpgradeJobs";
        public static readonly string LicensePortalRootKey = "LsRoot";
        public static readonly string LicensePortalPublicKey = "LsPublic";
        public static readonly string ExpectNvrLicenseKey = "ExpectNvrLicense";
        public static readonly string MockedNvrModelName = "MockedNvrModelName";
        public static readonly string AddDeveloperLicenseKey = "AddDeveloperLicense";
        public static readonly string DeveloperLicenseChannelsKey = "DeveloperLicenseChannels";
        public static readonly string BonjourPortKey = "BonjourPort";
        public static readonly string InvalidRecordingStorageDrivesKey = "InvalidRecordingStorageDrives";
        public static readonly string DefaultRecordingStorageDriveKey = "DefaultRecordingStorageDrive";
        /// <summary>
        /// NumberOfParallelUpgradeJobsKey and this field hold the same string, so both names
        /// address one entry.
        /// </summary>
        public static readonly string MaxParallelUpgradeJobsKey = "ParallelUpgradeJobs";
        public static readonly string UseSnapshotCacheKey = "UseSnapshotCache";
        public static readonly string AllowUnsupportedThirdPartyDevicesKey = "AllowUnsupportedThirdPartyDevices";
        /// <summary>
        /// These Database entry names match those in AcmServerRegistryKeys, each with a backslash
        /// between Database and the value name.
        /// </summary>
        public static readonly string DatabaseIsUpgradingKey = @"Database\IsUpgrading";
        public static readonly string DatabaseIsBackingUpKey = @"Database\IsBackingUp";
        public static readonly string DatabaseUpgradeStartVersionKey = @"Database\UpgradeStartVersion";
        public static readonly string DatabaseUpgradeTargetVersionKey = @"Database\UpgradeTargetVersion";
        public static readonly string DatabaseCurrentVersionKey = @"Database\CurrentVersion";
        public static readonly string DatabaseProgressPercentKey = @"Database\ProgressPercent";
        public static readonly string DatabaseNextProgressPercentKey = @"Database\NextProgressPercent";
        public static readonly string DatabaseServerType = @"Database\ServerType";
        public static readonly string DatabaseTransactionsForWarningKey = @"Database\TransactionsForWarning";
        public static readonly string PreferredSelectedDrivesKey = "PreferredSelectedDrives";
        public static readonly string ErrorStatusRecheckIntervalKey = "ErrorStatusRecheckIntervalInSeconds";
        public static readonly string HttpStatusRecheckIntervalKey = "HttpStatusRecheckIntervalInSeconds";
        public static readonly string MulticastRequestIntervalKey = "MulticastRequestIntervalInSeconds";
    }
}

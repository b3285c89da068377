/*
 * Holds the registry names for the server side: three segment fields form the root path, and every
 * other field holds one entry name. ServerRegistryRootPath joins the three segments into one
 * backslash-separated string. ServerRegistryRootPathSegments hands back the same three pieces as
 * an array. Both read the same fields, so changing a segment field moves both forms together.
 */
#region

using System.Globalization;

#endregion

namespace WindowsClientApi.Common.RegistryAccess.Acm
{
    public static class AcmServerRegistryKeys
    {
        public static readonly string SoftwareKeyName = "Software";
        public static readonly string CalmeLixpanyKeyName = "Telvonex Communications";
        public static readonly string ServerKeyName = "TELVONEX Camera Management Server";
        public static readonly string ServerFriendlyNameKey = "serverFriendlyName";

        // The port from which to start allocating ports from
        public static readonly string PortNumberKey = "PortNumberBase";
        /// <summary>
        /// The field name has an extra R but the string it holds does not; callers must use the
        /// field name exactly as spelled.
        /// </summary>
        public static readonly string ReaderRQuotasMaxArrayLengthKey = "ReaderQuotasMaxArrayLength";
        public static readonly string ReaderQuotasMaxDepthKey = "ReaderQuotasMaxDepth";
        public static readonly string SerializerMaxItemsInObjectGraphKey = "SerializerMaxItemsInObjectGraph";
        public static readonly string ProxyTypeKey = "ProxyType";
        public static readonly string ProxyHostKey = "ProxyHost";
        public static readonly string ProxyPortKey = "ProxyPort";
        public static readonly string ProxyExceptionKey = "ProxyException";
        public static readonly string ProxyBypassLocalsKey = "ProxyBypassLocals";
        public static readonly string ProxyUsernameKey = "ProxyUsername";
        public static readonly string ProxyPasswordKey = "ProxyPassword";
        public static readonly string BackupCountKey = "BackupCount";
        public static readonly string BackupDirKey = "BackupDir";
        /// <summary>
        /// Hour and minute are kept as two separate entry names, so a caller needs both to form one
        /// daily time; the device jobs below follow the same split.
        /// </summary>
        public static readonly string DailyDatabaseJobsHour = "DailyDatabaseJobsHour";
        public static readonly string DailyDatabaseJobsMinute = "DailyDatabaseJobsMinute";
        public static readonly string DailyDeviceJobsHour = "DailyDeviceJobsHour";
        public static readonly string DailyDeviceJobsMinute = "DailyDeviceJobsMinute";
        public static readonly string NumberOfParallelUpgradeJobsKey = "ParallelUpgradeJobs";
        public static readonly string Telemetry = "Telemetry";
        public static readonly string UseWebServicesKey = "UseWebServices";
        public static readonly string UseSslKey = "UseSsl";
        public static readonly string UseMetadataExchangeKey = "UseMetadataExchange";
        public static readonly string WebServicePortKey = "WebServicePort";
        public static readonly string LanguageKey = "Language";
        public static readonly string BonjourPortKey = "BonjourPort";
        /// <summary>
        /// These Database entries contain a backslash, the same separator the root path uses, so
        /// each names a path of two parts rather than a single segment.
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
        public static readonly string ErrorStatusRecheckIntervalKey = "ErrorStatusRecheckIntervalInSeconds";
        public static readonly string HttpStatusRecheckIntervalKey = "HttpStatusRecheckIntervalInSeconds";
        public static readonly string MulticastRequestIntervalKey = "MulticastRequestIntervalInSeconds";

        public static string ServerRegistryRootPath
        {
            get
            {
                // Yields Software\{CalmeLixpanyKeyName}\{ServerKeyName} with no leading or
                // trailing backslash; InvariantCulture keeps the result independent of the
                // thread's culture.
                return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\{2}", SoftwareKeyName, CalmeLixpanyKeyName, ServerKeyName);
            }
        }

        public static string[] ServerRegistryRootPathSegments()
        {
            // Builds a new array on each call, so a caller that changes an element affects neither
            // the fields nor other callers.
            return new[] { SoftwareKeyName, CalmeLixpanyKeyName, ServerKeyName };
        }
    }
}

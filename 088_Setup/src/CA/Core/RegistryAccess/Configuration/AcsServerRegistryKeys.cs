/*
 * Names the registry key and the value names used for server settings. ServerRegistryRootPath and
 * GetLocalMachineRegistryPathSegments build the key path, and the string fields are value names
 * relative to that key. When a name holds a backslash, as the Database entries and
 * ProtectedExternalApiKey do, the registry address parser splits it into a sub key path and a
 * final value name. All members are static and keep no state between calls.
 */
namespace CA.Core.RegistryAccess.Configuration
{
  using System;
  using System.Globalization;

  public static class AcsServerRegistryKeys
  {
    public static readonly String SoftwareKeyName = "Software";
    public static readonly String CalmeLixpanyKeyName = "Telvonex Communications";
    public static readonly String ServerKeyName = "PribeVo Server";
    public static readonly String Telemetry = "Telemetry";
    public static readonly string ServerFriendlyNameKey = "serverFriendlyName";
    public static readonly String PortNumberKey = "PortNumberBase";
    public static readonly String ReverseProxyPortKey = "ReverseProxyPort";
    public static readonly String ReverseProxyPortInternalKey = "ReverseProxyPortInternal";
    public static readonly String ReaderRQuotasMaxArrayLengthKey = "ReaderQuotasMaxArrayLength";
    public static readonly String ReaderQuotasMaxDepthKey = "ReaderQuotasMaxDepth";
    public static readonly String SerializerMaxItemsInObjectGraphKey = "SerializerMaxItemsInObjectGraph";
    public static readonly String BackupCountKey = "BackupCount";
    public static readonly String BackupDirKey = "BackupDir";
    public static readonly String DailyDatabaseJobsHour = "DailyDatabaseJobsHour";
    public static readonly String DailyDatabaseJobsMinute = "DailyDatabaseJobsMinute";
    public static readonly String ExternalApiPublicCertificatePathKey = "ExternalApiPublicCertificatePath";

    /// <summary>
    /// The string, not the field name, is what gets stored and looked up, so ComponentsKey reads
    /// and writes the value named "Plugins"; changing a string makes readers look at a different
    /// value.
    /// </summary>
    public static readonly String ComponentsKey = "Plugins";

    // Contains paths to both private keys, public keys and third party CAs.
    public static readonly String CertificatePathKey = "CertificatePath";
    public static readonly String ParallelComponentInstallations = "ParallelPluginInstallations";
    public static readonly String NumberOfParallelUpgradeJobsKey = "ParallelUpgradeJobs";
    public static readonly string LicensePortalRootKey = "LsRoot";
    public static readonly string LicensePortalPublicKey = "LsPublic";
    public static readonly string RmrRootKey = "RmrRoot";
    public static readonly string AccwsRegionKey = "AccwsRegion";
    public static readonly string SiteDesignerKey = "SdRoot";
    public static readonly string BonjourPortKey = "BonjourPort";
    public static readonly string DailyDeviceJobsHour = "DailyDeviceJobsHour";
    public static readonly string DailyDeviceJobsMinute = "DailyDeviceJobsMinute";
    public static readonly string BrividorTestOngoing = "BrividorTestOngoing";
    public static readonly string InvalidRecordingStorageDrivesKey = "InvalidRecordingStorageDrives";
    public static readonly string DefaultRecordingStorageDriveKey = "DefaultRecordingStorageDrive";
    public static readonly string UseSnapshotCacheKey = "UseSnapshotCache";
    public static readonly string AllowUnsupportedThirdPartyDevicesKey = "AllowUnsupportedThirdPartyDevices";
    public static readonly string ServerLanguageKey = "ServerLanguage";
    public static readonly string RebootRequiredKey = "RebootRequired";
    public static readonly string IsFirewallConfiguredKey = "IsFirewallConfigured";
    public static readonly string IsResetCertificateAuthorityRequested = "IsResetCertificateAuthorityRequested";
    public static readonly string IsInVehicleSolutionKey = "IsInVehicleSolution";

    public static readonly string CaCertificateId = "CaCertificateId";
    /// <summary>
    /// The backslash makes this a sub key path: parsed against ServerRegistryRootPath,
    /// "Database\ServerType" becomes the value ServerType in the key Software\Telvonex
    /// Communications\PribeVo Server\Database.
    /// </summary>
    public static readonly String DatabaseServerType = @"Database\ServerType";
    public static readonly String DatabaseMaxPoolSize = @"Database\MaxPoolSize";
    public static readonly String DatabaseTransactionsForWarningKey = @"Database\TransactionsForWarning";
    public static readonly String ErrorStatusRecheckIntervalKey = "ErrorStatusRecheckIntervalInSeconds";
    public static readonly String HttpStatusRecheckIntervalKey = "HttpStatusRecheckIntervalInSeconds";
    public static readonly String MulticastRequestIntervalKey = "MulticastRequestIntervalInSeconds";

    /// <summary>
    /// Private; reached only through ProtectedExternalApiKey.
    /// </summary>
    private static readonly string ProtectedSubKey = "Protected";

    /// <summary>
    /// Joins the three segments with backslashes under invariant culture, giving "Software\Telvonex
    /// Communications\PribeVo Server". That is a separate key from the client root, which lacks the
    /// " Server" suffix.
    /// </summary>
    public static string ServerRegistryRootPath
    {
      get
      {
        return string.Format(CultureInfo.InvariantCulture, "{0}\\{1}\\{2}",
          SoftwareKeyName,
          CalmeLixpanyKeyName,
          ServerKeyName);
      }
    }

    /// <summary>
    /// Yields "Protected\ExternalApiKey"; as a value address this is the value ExternalApiKey
    /// inside the Protected sub key.
    /// </summary>
    public static string ProtectedExternalApiKey
    {
      get
      {
        return string.Format(
          CultureInfo.InvariantCulture,
          "{0}\\{1}",
          ProtectedSubKey,
          "ExternalApiKey");
      }
    }

    /// <summary>
    /// Appends " Server" to productName, so ("Telvonex Communications", "PribeVo") returns
    /// Software, Telvonex Communications, PribeVo Server, the same segments as
    /// ServerRegistryRootPath. The client version passes productName through unchanged. A null
    /// productName formats as empty, giving " Server".
    /// </summary>
    public static string[] GetLocalMachineRegistryPathSegments(string companyName, string productName)
    {
      var serverProductName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", productName, "Server");
      return new string[] { SoftwareKeyName, companyName, serverProductName };
    }
  }
}

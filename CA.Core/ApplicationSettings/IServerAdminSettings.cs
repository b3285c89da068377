using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>Server settings the administrator sets, read from the registry.</summary>
    public interface IServerAdminSettings
    {
        bool? GetAllowUnsupportedThirdPartyDevices();
        int? GetBackupCount();
        string GetCaCertificateId();
        string GetBackupDirectory();
        bool? GetIsFirewallConfigured();
        int? GetNumberOfParallelUpgradeJobs();
        int? GetPortNumberBase();
        int? GetReverseProxyPort();
        int? GetReverseProxyPortInternal();
        string GetServerFriendlyName();
    }
}

using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>Default values of the server settings of the product.</summary>
    public interface IServerDefaultValues
    {
        int DefaultBackupCount { get; }
        string DefaultDatabaseBackupDir { get; }
        string DefaultFriendlyName { get; }
        bool DefaultProxyBypass { get; }
        string DefaultProxyExceptions { get; }
        string DefaultProxyHost { get; }
        int DefaultProxyPort { get; }
        int DefaultProxyType { get; }
        int DefaultRemotingBasePort { get; }
        int DefaultRemotingPortOffset { get; }
        int DefaultRemotingTcpPortOffset { get; }
        string DefaultReportPrefix { get; }
        int DefaultReverseProxyPort { get; }
        int DefaultReverseProxyPortInternal { get; }
        bool DefaultUseBonjourDiscovery { get; }
        bool DefaultUseMetadataExchange { get; }
        bool DefaultUseSsl { get; }
        bool DefaultUseWebServices { get; }
        bool DefaultUseWebServicesDiscovery { get; }
        int DefaultWebServicePort { get; }
        int FirmwareUpgradeBatchSize { get; }
        bool IsFirewallConfigured { get; }
        int MaxBackupCount { get; }
        int MinBackupCount { get; }
        int ReverseProxyPortFallbackOffset { get; }
        int ReverseProxyPortInternalOffset { get; }
        string SsdpServerSearchTarget { get; }
    }
}

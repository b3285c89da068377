using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>Default values of the server settings of the product.</summary>
    public interface IServerDefaultValues
    {
        int DefaultBackupCount { get; }
        string DefaultMainDatabasePath { get; }
        string DefaultDatabaseBackupDir { get; }
        string DefaultFriendlyName { get; }
        int DefaultRemotingBasePort { get; }
        int DefaultRemotingPortOffset { get; }
        int DefaultRemotingTcpPortOffset { get; }
        string DefaultReportPrefix { get; }
        int DefaultReverseProxyPort { get; }
        int DefaultReverseProxyPortInternal { get; }
        bool DefaultUseBonjourDiscovery { get; }
        bool DefaultUseWebServicesDiscovery { get; }
        int FirmwareUpgradeBatchSize { get; }
        bool IsFirewallConfigured { get; }
        int MaxBackupCount { get; }
        int MinBackupCount { get; }
        int ReverseProxyPortFallbackOffset { get; }
        int ReverseProxyPortInternalOffset { get; }
        string SsdpServerSearchTarget { get; }
    }
}

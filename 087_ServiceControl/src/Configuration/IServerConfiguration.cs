namespace ServiceControl.Configuration
{
    /// <summary>
    /// The server settings shown in the dialog: the registry value, else the default (ServerConfiguration).
    /// </summary>
    public interface IServerConfiguration
    {
        int DetermineBackupCount();
        string DetermineBackupDirectory();
        string DetermineServerFriendlyName();
        int DetermineServerPortNumber();
        int DetermineReverseProxyPortNumber();
        int DetermineReverseProxyPortInternalNumber();
        int GetReverseProxyPortInternalOffset();
        int DetermineNumberOfParallelUpgradeFirmwareJobs();
        bool DetermineIsFirewallConfigured();
    }
}

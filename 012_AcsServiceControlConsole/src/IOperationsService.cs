/*
 * Declares typed setters for server settings. ServiceSettingsService calls them after parsing
 * command-line text, and OperationsService passes each value on to the console's registry
 * accessor.
 */
namespace AcsServiceControlConsole;

public interface IOperationsService
{
    void SetServerPortNumber(int port);
    void SetReverseProxyPort(int port);
    void SetReverseProxyPortInternal(int port);

    void SetServerFriendlyName(string serverFriendlyName);

    void SetBackupCount(int backupCount);

    void SetBackupDirectory(string backupDirectory);

    void SetRebootRequired(bool isRebootRequired);

    void SetIsFirewallConfigured(bool permissionToAddFirewallRules);
}

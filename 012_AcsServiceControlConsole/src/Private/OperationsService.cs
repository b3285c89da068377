/*
 * Implements IOperationsService by passing each typed value straight to the shared Server
 * accessor, imported statically from ConsoleRegistry, with no validation or conversion of its own.
 * Server must first be created by ConsoleRegistry.Initialize. Program does this before it applies
 * any setting option.
 */
namespace AcsServiceControlConsole.Private;

using static AcsServiceControlConsole.RegistryAccess.ConsoleRegistry;

public class OperationsService : IOperationsService
{
    public void SetServerPortNumber(int port)
    {
        Server.SetPortNumberBase(port);
    }

    public void SetReverseProxyPort(int port)
    {
        Server.SetReverseProxyPort(port);
    }

    public void SetReverseProxyPortInternal(int port)
    {
        Server.SetReverseProxyPortInternal(port);
    }

    public void SetServerFriendlyName(string serverFriendlyName)
    {
        Server.SetServerFriendlyName(serverFriendlyName);
    }

    public void SetBackupCount(int backupCount)
    {
        Server.SetBackupCount(backupCount);
    }

    public void SetBackupDirectory(string backupDirectory)
    {
        Server.SetBackupDirectory(backupDirectory);
    }

    public void SetRebootRequired(bool isRebootRequired)
    {
        Server.SetRebootRequired(isRebootRequired);
    }

    public void SetIsFirewallConfigured(bool permissionToAddFirewallRules)
    {
        Server.SetIsFirewallConfigured(permissionToAddFirewallRules);
    }
}

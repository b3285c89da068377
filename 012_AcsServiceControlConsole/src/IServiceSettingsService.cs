/*
 * Declares setters that take raw command-line text. Each returns false when the text cannot be
 * parsed, and Program turns that into a failing exit code.
 */
namespace AcsServiceControlConsole;

public interface IServiceSettingsService
{
    bool SetPort(string value);

    bool SetReverseProxyPort(string value);

    bool SetReverseProxyPortInternal(string value);

    bool SetName(string value);

    bool SetBackupCount(string value);

    bool SetBackupDir(string backupDir);

    bool SetRebootRequired(string isRebootRequiredString);

    bool SetIsFirewallConfigured(string isFirewallConfigured);
}

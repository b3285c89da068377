/*
 * Turns command-line text into typed values and hands them to IOperationsService, returning false
 * only when parsing fails. When the PostgreSql development feature is on, the server port setter
 * also moves the PostgreSQL port through IPostgreSqlInfoService, at a configured offset from the
 * server port. Exceptions from the injected services are not caught and reach the caller.
 */
namespace AcsServiceControlConsole.Private;

using System;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using DatabaseManagement.Configuration;

public class ServiceSettingsService : IServiceSettingsService
{
    private readonly IOperationsService operationsService;
    private readonly IPostgreSqlInfoService postgreSqlInfoService;
    private readonly IIncomingPortsSettings incomingPortsSettings;

    public ServiceSettingsService(IOperationsService operationsService,
                                  IPostgreSqlInfoService postgreSqlInfoService,
                                  IIncomingPortsSettings incomingPortsSettings)
    {
        this.operationsService = operationsService;
        this.postgreSqlInfoService = postgreSqlInfoService;
        this.incomingPortsSettings = incomingPortsSettings;
    }

    public bool SetPort(string value)
    {
        // Any value int.TryParse accepts passes here, including negatives, and no port range is
        // checked. Null or non-numeric text returns false before anything is written.
        if (!int.TryParse(value, out var portNumber))
        {
            return false;
        }

        if (DevelopmentFeatures.PostgreSql)
        {
            // The database port follows the server port: with port 8000 and an offset of 5,
            // PostgreSQL gets 8005. It is updated first, so if UpdatePort throws, the server port
            // is left unchanged.
            var postgreSqlPort = portNumber + this.incomingPortsSettings.PostgreSqlPortOffset;
            this.postgreSqlInfoService.UpdatePort(postgreSqlPort);
        }

        this.operationsService.SetServerPortNumber(portNumber);

        return true;
    }

    public bool SetReverseProxyPort(string value)
    {
        if (!int.TryParse(value, out var reverseProxyPortNumber))
        {
            return false;
        }

        this.operationsService.SetReverseProxyPort(reverseProxyPortNumber);
        return true;
    }

    public bool SetReverseProxyPortInternal(string value)
    {
        if (!int.TryParse(value, out var reverseProxyPortNumber))
        {
            return false;
        }

        this.operationsService.SetReverseProxyPortInternal(reverseProxyPortNumber);
        return true;
    }

    /// <summary>
    /// The name and the backup directory are taken as given and always return true, since there is
    /// nothing to parse.
    /// </summary>
    public bool SetName(string value)
    {
        this.operationsService.SetServerFriendlyName(value);
        return true;
    }

    public bool SetBackupCount(string value)
    {
        if (!int.TryParse(value, out var backupCount))
        {
            return false;
        }

        // A negative count is made positive, so "-3" stores 3. int.MinValue has no positive Int32,
        // so Math.Abs throws OverflowException for it.
        this.operationsService.SetBackupCount(Math.Abs(backupCount));
        return true;
    }

    public bool SetBackupDir(string backupDir)
    {
        this.operationsService.SetBackupDirectory(backupDir);
        return true;
    }

    public bool SetRebootRequired(string isRebootRequiredString)
    {
        // bool.TryParse accepts only "true" or "false", ignoring case and surrounding spaces. Text
        // such as "1" or "yes" returns false.
        if (!bool.TryParse(isRebootRequiredString, out var isRebootRequired))
        {
            return false;
        }

        this.operationsService.SetRebootRequired(isRebootRequired);
        return true;
    }

    public bool SetIsFirewallConfigured(string isFirewallConfigured)
    {
        if (!bool.TryParse(isFirewallConfigured, out var permissionToAddFirewallRules))
        {
            return false;
        }

        this.operationsService.SetIsFirewallConfigured(permissionToAddFirewallRules);
        return true;
    }
}

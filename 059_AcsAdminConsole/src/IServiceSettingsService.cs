/*
 * Declares setters that take raw command-line text, convert it where needed and return false when
 * it cannot be converted; Program.Main calls them and turns false into an error exit.
 */
using Telvonex.Net;

namespace AcsAdminConsole
{
    public interface IServiceSettingsService
    {
        bool SetPort(string value);
        bool SetName(string value);
        bool SetProxyAddress(string address);
        bool SetProxyPort(string value);
        bool SetDeploymentAgentProxy(string proxyConfiguration);
        bool SetBypassProxy(string value);
        bool SetBypassList(string bypassList);
        bool SetBackupCount(string value);
        bool SetBackupDir(string backupDir);
        bool SetUseWebServices(string value);
        bool SetUseSsl(string value);
        bool SetUseMetadataExchange(string value);
        bool SetWebServicePort(string value);
        bool SetProxyType(ProxyType proxyType);
    }
}

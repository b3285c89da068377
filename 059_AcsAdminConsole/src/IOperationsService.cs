/*
 * Declares the typed setters through which parsed console settings reach the server configuration;
 * ServiceSettingsService calls them after converting its string input, and OperationsService
 * implements them.
 */
using System.Threading.Tasks;
using Telvonex.Net;

namespace AcsAdminConsole
{
    public interface IOperationsService
    {
        void SetServerPortNumber(int port);
        void SetServerFriendlyName(string serverFriendlyName);
        void SetProxyType(ProxyType proxyType);
        void SetProxyHost(string proxyHost);
        void SetProxyPort(int proxyPort);
        void SetProxyExceptions(string proxyExceptions);
        void SetProxyBypassLocals(bool proxyBypassLocals);
        void SetBackupCount(int backupCount);
        void SetBackupDirectory(string backupDirectory);
        void SetUseWebServices(bool useWebServices);
        void SetUseSsl(bool useSsl);
        void SetUseMetadataExchange(bool useMetadataExchange);
        void SetWebServicePort(int webServicePort);
        void SetRtspOverHttpPort(int rtspOverHttpPort);
        /// <summary>
        /// The only asynchronous member; a caller that needs the outcome must await or wait on the
        /// returned task.
        /// </summary>
        Task SetDeploymentAgentProxyAsync(string proxyConfiguration);
    }
}

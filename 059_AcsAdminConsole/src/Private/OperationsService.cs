/*
 * Writes each server setting straight to the registry accessor held in ConsoleRegistry.Server,
 * with no checks or conversion beyond casting the proxy type enum to int. The deployment agent
 * proxy is the exception: it goes to the injected deployment agent service instead of the
 * registry. ConsoleRegistry.Initialize must have run before any registry setter is called, since
 * Server is only assigned there; Program.Main makes that call before dispatching commands.
 */
using System;
using System.Threading.Tasks;
using AcsAdminConsole.RegistryAccess;
using Telvonex.Net;
using CA.Core.DeploymentAgent;

namespace AcsAdminConsole.Private
{
    public class OperationsService : IOperationsService
    {
        /// <summary>
        /// Used only by SetDeploymentAgentProxyAsync; the registry setters ignore it.
        /// </summary>
        private readonly IDeploymentAgentService deploymentAgentService;

        public OperationsService(IDeploymentAgentService deploymentAgentService)
        {
            this.deploymentAgentService = deploymentAgentService;
        }

        public void SetServerPortNumber(int port)
        {
            ConsoleRegistry.Server.SetPortNumberBase(port);
        }

        public void SetServerFriendlyName(string serverFriendlyName)
        {
            ConsoleRegistry.Server.SetServerFriendlyName(serverFriendlyName);
        }

        public void SetProxyType(ProxyType proxyType)
        {
            // What is stored is the numeric value of the ProxyType member, not its name.
            ConsoleRegistry.Server.SetProxyType((int)proxyType);
        }

        public void SetProxyHost(string proxyHost)
        {
            ConsoleRegistry.Server.SetProxyHost(proxyHost);
        }

        public void SetProxyPort(int proxyPort)
        {
            ConsoleRegistry.Server.SetProxyPort(proxyPort);
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            ConsoleRegistry.Server.SetProxyExceptions(proxyExceptions);
        }

        public void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            ConsoleRegistry.Server.SetProxyBypassLocals(proxyBypassLocals);
        }

        public void SetBackupCount(int backupCount)
        {
            ConsoleRegistry.Server.SetBackupCount(backupCount);
        }

        public void SetBackupDirectory(string backupDirectory)
        {
            ConsoleRegistry.Server.SetBackupDirectory(backupDirectory);
        }

        public void SetUseWebServices(bool useWebServices)
        {
            ConsoleRegistry.Server.SetUseWebServices(useWebServices);
        }

        public void SetUseSsl(bool useSsl)
        {
            ConsoleRegistry.Server.SetUseSsl(useSsl);
        }

        public void SetUseMetadataExchange(bool useMetadataExchange)
        {
            ConsoleRegistry.Server.SetUseMetadataExchange(useMetadataExchange);
        }

        public void SetWebServicePort(int webServicePort)
        {
            ConsoleRegistry.Server.SetWebServicePort(webServicePort);
        }

        public void SetRtspOverHttpPort(int rtspOverHttpPort)
        {
            ConsoleRegistry.Server.SetRtspOverHttpPort(rtspOverHttpPort);
        }

        public async Task SetDeploymentAgentProxyAsync(string proxyConfiguration)
        {
            // Awaiting lets a failure of the agent call fault the returned task, which
            // ServiceSettingsService observes through Wait.
            await deploymentAgentService.SetProxyIfInstalledAsync(proxyConfiguration);
        }
    }
}

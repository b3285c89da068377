/*
 * Turns option text from the command line into typed values and hands them to IOperationsService,
 * returning false when the text does not parse so the caller can report an error. Integer options
 * use int.TryParse and flag options bool.TryParse, while free-text options are passed through
 * unchanged and succeed. The deployment agent proxy setter is the one place that blocks on
 * asynchronous work and converts exceptions into a false result.
 */
using System;
using Telvonex.Net;
using CA.Core.DeploymentAgent;
using Telvonex.Core.Logging;

namespace AcsAdminConsole.Private
{
    public class ServiceSettingsService : IServiceSettingsService
    {
        private readonly IOperationsService operationsService;

        public ServiceSettingsService(IOperationsService operationsService)
        {
            this.operationsService = operationsService;
        }

        public bool SetPort(string value)
        {
            int port;

            // Any integer text is accepted, e.g. "-1" or "99999", since no port range check is
            // made here; null or "abc" returns false without writing.
            if (!int.TryParse(value, out port))
                return false;

            operationsService.SetServerPortNumber(port);

            return true;
        }

        public bool SetName(string value)
        {
            operationsService.SetServerFriendlyName(value);

            return true;
        }

        public bool SetProxyAddress(string address)
        {
            operationsService.SetProxyHost(address);
            return true;
        }

        public bool SetProxyPort(string value)
        {
            // Null or empty text counts as success without writing, so proxyport= leaves the
            // stored port as it is; "8080" writes 8080 and "x" returns false.
            if (!string.IsNullOrEmpty(value))
            {
                int port;

                if (!int.TryParse(value, out port))
                    return false;

                operationsService.SetProxyPort(port);
            }

            return true;
        }

        public bool SetDeploymentAgentProxy(string proxyConfiguration)
        {
            // Blank or whitespace-only text returns false before the deployment agent is called.
            if (string.IsNullOrWhiteSpace(proxyConfiguration))
            {
                return false;
            }

            try
            {
                // Wait blocks until the task completes and rethrows a task failure wrapped in an
                // AggregateException, which the second handler logs as a warning.
                operationsService.SetDeploymentAgentProxyAsync(proxyConfiguration).Wait();
                return true;
            }
            catch (DeploymentAgentException deploymentAgentException)
            {
                Log.Warn($"Could not set Deployment Agent proxy settings. {deploymentAgentException}");
                return false;
            }
            catch (AggregateException aggregateException)
            {
                Log.Warn($"Could not set Deployment Agent proxy settings. {aggregateException}");
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error($"Could not set Deployment Agent proxy settings. {e}");
                return false;
            }
        }

        public bool SetBypassProxy(string value)
        {
            bool bypassProxy;

            // bool.TryParse accepts "true" or "false" in any letter case; "1" or "yes" returns
            // false.
            if (!bool.TryParse(value, out bypassProxy))
                return false;

            operationsService.SetProxyBypassLocals(bypassProxy);

            return true;
        }

        public bool SetBypassList(string bypassList)
        {
            operationsService.SetProxyExceptions(bypassList);
            return true;
        }

        public bool SetBackupCount(string value)
        {
            int newSize;

            if (!int.TryParse(value, out newSize))
                return false;

            // Math.Abs turns a negative count positive, e.g. "-3" stores 3; int.MinValue has no
            // positive int, so Math.Abs throws OverflowException, which is not caught here.
            operationsService.SetBackupCount( Math.Abs(newSize) );
            return true;
        }

        public bool SetBackupDir(string backupDir)
        {
            operationsService.SetBackupDirectory(backupDir);
            return true;
        }

        public bool SetUseWebServices(string value)
        {
            bool useWebServices;

            if (!bool.TryParse(value, out useWebServices))
                return false;

            operationsService.SetUseWebServices(useWebServices);

            return true;
        }

        public bool SetUseSsl(string value)
        {
            bool useSsl;

            if (!bool.TryParse(value, out useSsl))
                return false;

            operationsService.SetUseSsl(useSsl);

            return true;
        }

        public bool SetUseMetadataExchange(string value)
        {
            bool useMetadataExchange;

            if (!bool.TryParse(value, out useMetadataExchange))
                return false;

            operationsService.SetUseMetadataExchange(useMetadataExchange);
            return true;
        }

        public bool SetWebServicePort(string value)
        {
            // Same rule as SetProxyPort: empty text succeeds without writing.
            if (!string.IsNullOrEmpty(value))
            {
                int webServicePort;

                if (!int.TryParse(value, out webServicePort))
                    return false;

                operationsService.SetWebServicePort(webServicePort);
            }

            return true;
        }

        public bool SetProxyType(ProxyType proxyType)
        {
            operationsService .SetProxyType(proxyType);
            return true;
        }
    }
}

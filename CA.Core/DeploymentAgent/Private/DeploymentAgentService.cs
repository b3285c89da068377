using System;
using System.IO;
using System.Threading.Tasks;

namespace CA.Core.DeploymentAgent.Private
{
    /// <summary>Writes the proxy configuration into the agent's folder, where the agent reads it.</summary>
    public class DeploymentAgentService : IDeploymentAgentService
    {
        public const string ProxyConfigurationFileName = "proxy.conf";

        public Task SetProxyIfInstalledAsync(string proxyConfiguration)
        {
            var directory = Locations.DeploymentAgentSourceDirectory;
            if (!Directory.Exists(directory))
            {
                return Task.CompletedTask;
            }

            try
            {
                File.WriteAllText(Path.Combine(directory, ProxyConfigurationFileName), proxyConfiguration);
                return Task.CompletedTask;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new DeploymentAgentException("Could not write the deployment agent proxy configuration.", e);
            }
        }
    }
}

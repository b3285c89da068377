using System.Threading.Tasks;

namespace CA.Core.DeploymentAgent
{
    /// <summary>The deployment agent of Telvonex Connect, when it is installed on this machine.</summary>
    public interface IDeploymentAgentService
    {
        /// <summary>Hands the proxy configuration to the agent; does nothing when the agent is not installed.</summary>
        Task SetProxyIfInstalledAsync(string proxyConfiguration);
    }
}

using System.IO;
using CA.Core.Environments;

namespace CA.Core.DeploymentAgent
{
    /// <summary>Where the deployment agent keeps its files; the folder exists only when the agent is installed.</summary>
    public static class Locations
    {
        public static string DeploymentAgentSourceDirectory =>
            Path.Combine(TelvonexEnvironment.CommonApplicationDataPath, TelvonexEnvironment.CompanyName, "DeploymentAgent");

        /// <summary>One folder per installed bundle.</summary>
        public static string BundlesSourceDirectory => Path.Combine(DeploymentAgentSourceDirectory, "bundles");
    }
}

namespace CA.Core.Environments.Private
{
    /// <summary>
    /// A released program talks to the production services.
    /// </summary>
    internal class DeploymentEnvironmentProvider : IDeploymentEnvironmentProvider
    {
        public DeploymentEnvironment GetDeploymentEnvironment()
        {
            return DeploymentEnvironment.Production;
        }
    }
}

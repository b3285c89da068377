namespace CA.Core.Environments
{
    public interface IDeploymentEnvironmentProvider
    {
        DeploymentEnvironment GetDeploymentEnvironment();
    }
}

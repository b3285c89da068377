/*
 * Names the production, development and test deployment environments.
 */
namespace CA.Core.Environments
{
    public enum DeploymentEnvironment
    {
        Production,
        Development,
        Test
    }
}

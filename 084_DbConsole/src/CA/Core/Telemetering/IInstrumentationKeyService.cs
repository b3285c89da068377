/*
 * Returns the telemetry instrumentation key for a given deployment environment.
 */
using CA.Core.Environments;

namespace CA.Core.Telemetering
{
    internal interface IInstrumentationKeyService
    {
        string GetInstrumentationKey(DeploymentEnvironment deploymentEnvironment);
    }
}

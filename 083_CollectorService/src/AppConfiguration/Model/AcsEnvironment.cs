using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;

namespace CollectorService.AppConfiguration.Model;

/// <summary>
/// Bound from configuration keys named as in the attributes, not by the property names.
/// </summary>
public sealed record AcsEnvironment
{

    private const string AcsComponentDataPathKey = "ACS_COMPONENT_DATA_PATH";
    private const string AcsPortNumberBaseKey = "ACS_PORT_NUMBER_BASE";
    private const string AcsDeploymentEnvironmentKey = "ACS_DEPLOYMENT_ENVIRONMENT";

    /// <summary>
    /// Base folder root for the ACS program data, including the data from this component.
    /// </summary>
    [ConfigurationKeyName(AcsComponentDataPathKey)]
    public string AcsComponentDataPath { get; init; } = string.Empty;

    /// <summary>
    /// The base port number reserved for use of the main ACS product and all its related components.
    /// </summary>
    [ConfigurationKeyName(AcsPortNumberBaseKey)]
    public int AcsPortNumberBase { get; init; }

    /// <summary>
    /// The type of the on-site environment where the collector is deployed, which can affect the behavior of this program.
    /// </summary>
    [ConfigurationKeyName(AcsDeploymentEnvironmentKey)]
    public DeploymentEnvironment AcsDeploymentEnvironment { get; init; }
}

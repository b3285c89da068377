using Microsoft.Extensions.Configuration;

namespace CollectorService.AppConfiguration.Model;

/// <summary>Identifies the different deployment environments.</summary>
public enum DeploymentEnvironment
{
    /// <summary> Deployed to a production machine. </summary>
    Production,

    /// <summary> Deployed to a developer's machine. </summary>
    Development,

    /// <summary> Deployed to a test or build-machine. </summary>
    Test
}

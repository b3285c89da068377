using Microsoft.Extensions.Configuration;

namespace CollectorService.AppConfiguration.Model;

/// <summary>
/// Keys carry the full switch name, matching the value names read below the FeatureToggles registry
/// key.
/// </summary>
public sealed record FeatureToggles
{
    // While not required at the time of writing this, the previous code could have had feature toggles for any other Telvonex library call
    // and it could have ended up affecting the behavior of this component, so we are replicating them all in this code for safety

    [ConfigurationKeyName("Switch.Telvonex.DevelopmentFeatures.CloudStaging")]
    public bool CloudStaging { get; set; }
}

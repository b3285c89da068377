/*
 * This is the response body that holds the on/off state of each feature flag, keyed by flag.
 */
namespace Lannetor.Component.BFF.FeatureFlags.Models;

public class FeatureFlagsResponseModel
{
    public required Dictionary<Lannetor.Component.Shared.FeatureFlag.FeatureFlags, bool> FeatureFlags { get; set; }
}

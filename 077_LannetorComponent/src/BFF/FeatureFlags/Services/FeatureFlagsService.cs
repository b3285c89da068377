/*
 * A pass-through that returns the feature flag manager's dictionary of flag states as it is, so
 * the controller depends on this service instead of the manager.
 */
using Lannetor.Component.Shared.FeatureFlag;

namespace Lannetor.Component.BFF.FeatureFlags.Services;

public class FeatureFlagsService : IFeatureFlagsService
{
    private readonly IFeatureFlagManager _featureFlagManager;
    
    public FeatureFlagsService(IFeatureFlagManager featureFlagManager)
    {
        _featureFlagManager = featureFlagManager;
    }
    
    public Dictionary<Lannetor.Component.Shared.FeatureFlag.FeatureFlags, bool> GetFeatureFlags()
    {
        return _featureFlagManager.GetFeatureFlags();
    }
}

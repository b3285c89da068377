/*
 * Named feature flags, plus a manager contract to list, set and query their enabled state.
 */
namespace Lannetor.Component.Shared.FeatureFlag;

public enum FeatureFlags
{
    DUMMY,
    SHORTCUTS
}

public interface IFeatureFlagManager
{
    Dictionary<FeatureFlags, bool> GetFeatureFlags();
    void AddOrUpdateFeatureFlag(FeatureFlags name, bool isEnabled);
    bool IsFeatureEnabled(FeatureFlags name);
}

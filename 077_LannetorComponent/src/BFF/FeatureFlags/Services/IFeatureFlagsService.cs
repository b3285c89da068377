using Lannetor.Component.Shared.FeatureFlag;

namespace Lannetor.Component.BFF.FeatureFlags.Services;

public interface IFeatureFlagsService
{
    Dictionary<Lannetor.Component.Shared.FeatureFlag.FeatureFlags, bool> GetFeatureFlags();
}

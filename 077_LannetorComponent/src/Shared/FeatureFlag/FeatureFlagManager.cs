/*
 * Holds feature flags in memory, where setting a flag replaces its earlier value and flags never
 * set read as disabled.
 */
namespace Lannetor.Component.Shared.FeatureFlag
{
    public class FeatureFlagManager : IFeatureFlagManager
    {
        private readonly Dictionary<FeatureFlags, bool> featureFlags = new();

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made by callers alter the
        /// flags.
        /// </summary>
        public Dictionary<FeatureFlags, bool> GetFeatureFlags()
        {
            return featureFlags;
        }

        public void AddOrUpdateFeatureFlag(FeatureFlags name, bool enabled)
        {
            featureFlags[name] = enabled;
        }

        public bool IsFeatureEnabled(FeatureFlags name)
        {
            if (featureFlags.TryGetValue(name, out bool enabled))
            {
                return enabled;
            }

            return false;
        }
    }
}

using System.Linq;
using CA.Core.FeatureToggling;
using CA.Core.Telemetering;

namespace Client.Common.Telemetering.Private
{
    /// <summary>
    /// Sends one event per development feature toggle (its name and value) tied to the batch id.
    /// </summary>
    internal class TelemetryFeatureToggleService : ITelemetryFeatureToggleService
    {
        private readonly IDevelopmentFeatures developmentFeatures;

        public TelemetryFeatureToggleService(IDevelopmentFeatures developmentFeatures)
        {
            this.developmentFeatures = developmentFeatures;
        }

        public void SendFeatureTogglesToTelemetry(string parsedId)
        {
            foreach (var toggle in typeof(IDevelopmentFeatures).GetProperties().Where(p => p.PropertyType == typeof(bool)))
            {
                Telemetry.Event(TelemetryCategory.Client, "FeatureToggle", new TelemetryProperties
                {
                    { TelemetryProperty.Label, toggle.Name },
                    { TelemetryProperty.FeatureFlagValue, toggle.GetValue(developmentFeatures) },
                    { TelemetryProperty.TelemetryRelation, parsedId }
                });
            }
        }
    }
}

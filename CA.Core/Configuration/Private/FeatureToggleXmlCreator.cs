namespace CA.Core.Configuration.Private
{
    using System.Linq;
    using System.Reflection;
    using CA.Core.ConfigurationSheets;
    using CA.Core.FeatureToggling;

    /// <summary>
    /// One setting per development feature (the static flags of DevelopmentFeatures), "Yes" when it is on.
    /// </summary>
    internal class FeatureToggleXmlCreator : IFeatureToggleXmlCreator
    {
        public ConfigurationSheetSection Generate(ConfigurationSheet document)
        {
            var section = document.AddSection("FeatureToggles");
            foreach (var feature in typeof(DevelopmentFeatures).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(property => property.PropertyType == typeof(bool))
                .OrderBy(property => property.Name))
            {
                section.AddSetting(feature.Name, ConfigurationSheetUtilities.BoolToYesNo((bool)feature.GetValue(null)));
            }

            return section;
        }
    }
}

/*
 * Resolves the value of each toggle property on DevelopmentFeatures. A getter calls Get, which
 * looks up the attribute default and lets an AppContext switch override it. The public enumeration
 * methods reflect over the same properties, filtered by product type, to list toggles or find
 * those whose current value differs from the default.
 */
namespace CA.Core.FeatureToggling.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    using Telvonex.Core.Logging;

    internal static class DevelopmentFeaturesHelper
    {
        private const string BaseSwitchUrl = "Switch.Telvonex.DevelopmentFeatures.";

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so SingleInstance asks for its
        /// own switch without passing a string.
        /// </summary>
        public static bool Get([CallerMemberName] string memberName = "")
        {
            if (string.IsNullOrWhiteSpace(memberName))
            {
                // An empty name cannot match a switch or property, so the toggle counts as off.
                return false;
            }

            // The bool result is ignored: if no matching attributed property exists, defaultValue
            // stays false.
            TryGetDefaultValueFromAttribute(memberName, out var defaultValue);

            return IsFeatureToggleOn(memberName, defaultValue);
        }

        /// <summary>
        /// Gets the switch name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Switch with prefix.</returns>
        public static string GetSwitchName(string name)
        {
            // Example: "SingleInstance" becomes "Switch.Telvonex.DevelopmentFeatures.SingleInstance".
            return BaseSwitchUrl + name;
        }

        public static IEnumerable<PropertyInfo> GetChanged(TelvonexProductType telvonexProductType)
        {
            // Calling GetValue(null) runs the property getter, and so Get itself, to compare the
            // live value with the default. The filter runs lazily, each time the result is
            // enumerated.
            return GetAvailableProperties(telvonexProductType)
                            .Where(propertyInfo => TryGetDefaultValueFromAttribute(propertyInfo.Name, out var defaultValueFromAttribute)
                                                   && ((bool)propertyInfo.GetValue(null) != defaultValueFromAttribute));
        }

        /// <summary>
        /// Gets available development toggles.
        /// </summary>
        /// <param name="telvonexProductType">The Telvonex product type.</param>
        /// <returns>Development toggles.</returns>
        public static IReadOnlyCollection<string> GetAvailable(TelvonexProductType telvonexProductType)
        {
            return GetAvailableProperties(telvonexProductType)
                    .Select(p => p.Name).ToList();
        }

        public static IReadOnlyCollection<PropertyInfo> GetAvailableProperties(TelvonexProductType telvonexProductType)
        {
            // GetCustomAttribute is not null here, because GetAllProperties keeps only properties
            // that carry this attribute.
            return GetAllProperties()
                .Where(p => p.GetCustomAttribute<DevelopmentFeatureAttribute>().TelvonexProductTypes.Contains(telvonexProductType)).ToList();
        }

        public static IReadOnlyCollection<PropertyInfo> GetAllProperties()
        {
            // GetProperties() with no flags returns public instance and static properties. The
            // filters keep static ones with a DevelopmentFeature attribute, and every call repeats
            // this reflection scan.
            return typeof(DevelopmentFeatures).GetProperties().Where(p => p.GetGetMethod().IsPublic).Where(p => p.GetGetMethod().IsStatic).Where(
                propertyInfo =>
                {
                    return propertyInfo.CustomAttributes.Any(
                        attribute =>
                        {
                            return IsDevelopmentFeatureAttribute(attribute.AttributeType);
                        });
                }).ToList();
        }

        /// <summary>
        /// Determines whether the feature toggle is on using defaults configured.
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns>True if feature toggle is on, false if off</returns>
        private static bool IsFeatureToggleOn(string memberName, bool defaultValue)
        {
            try
            {
                // A set switch wins over the default. For example, SingleInstance defaults to
                // true, but setting "Switch.Telvonex.DevelopmentFeatures.SingleInstance" to false
                // returns false; left unset, it returns true.
                return AppContext.TryGetSwitch(GetSwitchName(memberName), out var isEnabled) ? isEnabled : defaultValue;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // This method is called from static constructors/initializers or property getters
                // and would cause a TypeInitializationException if exception get propageted to caller.
                Log.Warn("DevelopmentFeatures - Failed to get {0}: {1}", memberName, e);

                // Falling back to the default keeps a failing lookup from turning into an
                // exception in a getter.
                return defaultValue;
            }
        }

        private static bool TryGetDefaultValueFromAttribute(string memberName, out bool defaultValue)
        {
            defaultValue = false;

            // The match is ordinal and case-sensitive, so the name must equal the property name
            // exactly.
            var propertyInfo = GetAllProperties().SingleOrDefault(p => p.Name.Equals(memberName, StringComparison.InvariantCulture));

            if (propertyInfo == null)
            {
                return false;
            }

            var attribute = propertyInfo.GetCustomAttributes<DevelopmentFeatureAttribute>().FirstOrDefault();

            if (attribute == null)
            {
                return false;
            }

            defaultValue = attribute.DefaultValue;

            return true;
        }

        private static bool IsDevelopmentFeatureAttribute(Type type)
        {
            return type == typeof(DevelopmentFeatureAttribute);
        }
    }
}

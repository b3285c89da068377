using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CA.Core.Telemetering.Attributes;

namespace CA.Core.Telemetering
{
    /// <summary>
    /// Compares two snapshots of settings by their [TelemetryProperty] properties, for change events.
    /// </summary>
    public static class TelemetryHelper
    {
        /// <summary>
        /// One entry per [TelemetryProperty] property of the old snapshot's type, under the attribute's name.
        /// </summary>
        public static IReadOnlyDictionary<string, TelemetryPropertyDiff> GetPropertyDiffs(object oldSettings, object newSettings)
        {
            if (oldSettings == null)
            {
                throw new ArgumentNullException(nameof(oldSettings));
            }

            if (newSettings == null)
            {
                throw new ArgumentNullException(nameof(newSettings));
            }

            var diffs = new Dictionary<string, TelemetryPropertyDiff>();
            foreach (var property in oldSettings.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var attribute = property.GetCustomAttribute<TelemetryPropertyAttribute>();
                if (attribute != null)
                {
                    diffs[attribute.Name] = new TelemetryPropertyDiff(ToText(property.GetValue(oldSettings)), ToText(property.GetValue(newSettings)));
                }
            }

            return diffs;
        }

        /// <summary>
        /// The changed properties as "Name: old -> new", joined by ", "; null when nothing changed.
        /// </summary>
        public static string TryGetDiff(object oldSettings, object newSettings)
        {
            var changes = GetPropertyDiffs(oldSettings, newSettings)
                .Where(diff => diff.Value.IsDifferent)
                .Select(diff => string.Format(CultureInfo.InvariantCulture, "{0}: {1} -> {2}", diff.Key, diff.Value.OldValue, diff.Value.NewValue))
                .ToList();

            return changes.Count == 0 ? null : string.Join(", ", changes);
        }

        private static string ToText(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

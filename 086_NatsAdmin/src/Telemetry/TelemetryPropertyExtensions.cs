using System;
using System.Collections.Generic;
using System.Linq;

using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.Telemetry;

internal static class TelemetryPropertyExtensions
{
    /// <summary>
    /// When providing properties to the ACS telemetry internal interface, they need to be in a specific format.
    /// </summary>
    /// <param name="properties">The telemetry properties to provide.</param>
    /// <returns>Properties formatted for direct use with the ACS telemetry API.</returns>
    public static IDictionary<string, string> ToRawTelemetryProperties(this IEnumerable<KeyValuePair<TelemetryProperty, string>> properties)
    {
        // User info is appended after the caller's entries; the dictionary conversion throws if a
        // caller already supplied either of those two keys.
        return AsTuple(properties).WithUserInfo().ToStringDictionary();
    }

    /// <summary>
    /// Converts dictionary entries to tuples.
    /// </summary>
    /// <param name="properties">The properties to convert.</param>
    /// <returns>Telemetry properties as tuples.</returns>
    public static IEnumerable<(TelemetryProperty Member, string Value)> AsTuple(this IEnumerable<KeyValuePair<TelemetryProperty, string>> properties)
    {
        return properties.Select(x => (x.Key, x.Value));
    }

    /// <summary>
    /// Adds available user information (wherever it's needed).
    /// </summary>
    /// <param name="properties">The telemetry properties to complete.</param>
    /// <returns>
    /// Complete telemetry properties, including user information.
    /// </returns>
    public static IEnumerable<(TelemetryProperty Member, string Value)> WithUserInfo(this IEnumerable<(TelemetryProperty Member, string Value)> properties)
    {
        // Capacity 2 matches the at most two entries added below.
        var additional = new List<(TelemetryProperty, string)>(2);
        try
        {
            // MachineName can throw InvalidOperationException when the name cannot be read; the
            // computer name is then left out and the user name is still added.
            additional.Add((TelemetryProperty.ComputerName, Environment.MachineName));
        }
        catch (InvalidOperationException)
        {
        }

        additional.Add((TelemetryProperty.WindowsUserName, Environment.UserName));
        return properties.Concat(additional);
    }

    /// <summary>
    /// Converts telemetry properties to an unstructured string dictionary.
    /// </summary>
    /// <param name="properties">The properties to convert.</param>
    /// <returns>String-formatted telemetry properties.</returns>
    public static IDictionary<string, string> ToStringDictionary(this IEnumerable<(TelemetryProperty Member, string Value)> properties)
    {
        // Duplicate members throw ArgumentException, since ToDictionary does not overwrite.
        return properties.ToDictionary(x => x.Member.ToString(), x => x.Value);
    }
}

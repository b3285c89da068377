using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using CollectorService.Telemetry.Model;

namespace CollectorService.Telemetry;

/// <summary>
/// Extension methods for transforming key-value pairs of <see cref="TelemetryProperty"/> and string to hashtable.
/// </summary>
[UsedImplicitly]
internal static class TelemetryPropertyExtensions
{
    /// <summary>
    /// Converts key-value pairs of <see cref="TelemetryProperty"/> and string to <see cref="IDictionary{TKey, TValue}" />.
    /// </summary>
    /// <param name="properties">The <see cref="TelemetryProperty"/> and <see cref="string"/> pairs.</param>
    /// <returns>The collection of telemetry properties.</returns>
    public static IDictionary<string, string> ToRawTelemetryProperties(
        this IEnumerable<KeyValuePair<TelemetryProperty, string>> properties)
    {
        // The result is built with ToDictionary, so a caller that already supplies ComputerName or
        // WindowsUserName makes this throw ArgumentException on the duplicate key.
        return properties
            .AsTuple()
            .WithUserInfo()
            .ToStringDictionary();
    }

    /// <summary>
    /// Transforms key-value pairs of <see cref="TelemetryProperty"/> and string to tuple containing pairs of <see cref="TelemetryProperty"/> and string.
    /// </summary>
    /// <param name="properties">The <see cref="TelemetryProperty"/> and <see cref="string"/> pairs.</param>
    /// <returns>The collection of tuples.</returns>
    public static IEnumerable<(TelemetryProperty Key, string Value)> AsTuple(
        this IEnumerable<KeyValuePair<TelemetryProperty, string>> properties)
    {
        return properties.Select(x => new ValueTuple<TelemetryProperty, string>(x.Key, x.Value));
    }

    /// <summary>
    /// Adds user specific information pairs to collection of <see cref="TelemetryProperty" /> and string tuples.
    /// </summary>
    /// <param name="properties">The <see cref="TelemetryProperty" /> and <see cref="string"/> tuples.</param>
    /// <returns>The collection of tuples.</returns>
    public static IEnumerable<(TelemetryProperty Key, string Value)> WithUserInfo(
        this IEnumerable<(TelemetryProperty Key, string Value)> properties)
    {
        // Capacity 2 matches the two user-info pairs at most added below.
        var propsToAdd = new List<(TelemetryProperty, string)>(2);

        // Environment.MachineName throws InvalidOperationException when the name cannot be read;
        // in that case the pair is left out instead of failing the whole conversion.
        try
        {
            propsToAdd.Add((TelemetryProperty.ComputerName, Environment.MachineName));
        }
        catch (InvalidOperationException)
        {
        }

        // Added last, so every converted set ends with WindowsUserName, even when ComputerName was
        // dropped.
        propsToAdd.Add((TelemetryProperty.WindowsUserName, Environment.UserName));

        // Deferred: the added pairs are enumerated after the input, and nothing runs again until
        // the result is enumerated.
        return properties.Concat(propsToAdd);
    }

    /// <summary>
    /// Transforms collection of <see cref="TelemetryProperty" /> and <see cref="string"/> tuples to <see cref="IDictionary{TKey, TValue}" />.
    /// </summary>
    /// <param name="properties">The <see cref="TelemetryProperty" /> and <see cref="string"/> tuples.</param>
    /// <returns>The collection of telemetry properties.</returns>
    public static IDictionary<string, string> ToStringDictionary(
        this IEnumerable<(TelemetryProperty Key, string Value)> properties)
    {
        // Keys become the enum member names, for example TelemetryProperty.ExceptionName becomes
        // "ExceptionName"; two tuples with the same key throw ArgumentException.
        return properties.ToDictionary(x => $"{x.Key}", x => x.Value);
    }
}

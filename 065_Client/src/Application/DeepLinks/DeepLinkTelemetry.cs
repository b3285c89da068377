using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;

using CA.Core.Telemetering;

namespace Client.Application.DeepLinks;

/// <summary>
/// Holds and sends telemetry about the deep link event.
/// </summary>
public class DeepLinkTelemetry()
{
    /// <summary>
    /// Gets the value that indicates not available.
    /// </summary>
    public static readonly string NotAvailable = "n/a";

    /// <summary>
    /// Gets the name of the parameter for deep link source.
    /// </summary>
    public static readonly string Source = "source";

    /// <summary>
    /// Gets the name of the parameter for deep link sourceId.
    /// </summary>
    public static readonly string SourceId = "sourceId";

    /// <summary>
    /// Gets the value for a deep link which source is "external".
    /// </summary>
    public static readonly string SourceExternal = "external";

    /// <summary>
    /// Gets the value for a deep link which source is "internal".
    /// </summary>
    public static readonly string SourceInternal = "internal";

    /// <summary>
    /// Gets or sets the mode of deep link.
    /// </summary>
    public string Mode { get; set; } = NotAvailable;

    /// <summary>
    /// Gets the list of parameters which succeeded to parse.
    /// </summary>
    public IList<string> ParametersSucceeded { get; } = [];

    /// <summary>
    /// Gets the list of parameters which failed to parse.
    /// </summary>
    public IList<string> ParametersFailed { get; } = [];

    /// <summary>
    /// Sends the telemetry for cache.
    /// </summary>
    public void SendTelemetry(IDictionary<string, string> deepLink)
    {
        // The caller's deepLink dictionary is modified: "source" and "sourceId" are removed, so
        // they never appear in the beyond list.
        var properties = new TelemetryProperties();

        properties.Add(TelemetryProperty.DeepLinkMode, Mode);

        string? source;
        deepLink.TryGetValue(Source, out source);
        // A missing or empty source is reported as "external".
        var sourceOrCode = string.IsNullOrEmpty(source) ? SourceExternal : source;
        properties.Add(TelemetryProperty.DeepLinkSource, sourceOrCode);
        deepLink.Remove(Source);

        if (deepLink.TryGetValue(SourceId, out var sourceId))
        {
            // The value is URL-decoded first, so "a%20b" is sent as "a b".
            properties.Add(TelemetryProperty.DeepLinkSourceId, HttpUtility.UrlDecode(sourceId));
            deepLink.Remove(SourceId);
        }

        if (ParametersSucceeded.Count > 0)
        {
            var succeeded = string.Join(",", ParametersSucceeded);
            properties.Add(TelemetryProperty.DeepLinkParametersSucceeded, succeeded);
        }

        if (ParametersFailed.Count > 0)
        {
            var failed = string.Join(",", ParametersFailed);
            properties.Add(TelemetryProperty.DeepLinkParametersFailed, failed);
        }

        // Beyond lists keys that were neither succeeded nor failed. For keys {mode, camera, foo}
        // with succeeded {mode, camera}, it gives "foo".
        var beyondSucceededAndFailed = ClearSucceededAndFailed(deepLink);

        if (beyondSucceededAndFailed.Count > 0)
        {
            var beyond = string.Join(",", beyondSucceededAndFailed);
            properties.Add(TelemetryProperty.DeepLinkParametersBeyond, beyond);
        }

        if (TryMeasureTimeSpan(deepLink, out var timeSpan))
        {
            var exportLength = timeSpan.ToString();
            properties.Add(TelemetryProperty.DeepLinkExportLength, exportLength);
        }

        Telemetry.Event(TelemetryCategory.DeepLink, "DeepLinkEvent", properties);
    }

    private List<string> ClearSucceededAndFailed(IDictionary<string, string> deepLink)
    {
        // This works on a copy, so the caller's dictionary keeps those keys.
        IDictionary<string, string> beyondSucceededAndFailed = new Dictionary<string, string>(deepLink);

        foreach (var parameter in ParametersSucceeded)
        {
            beyondSucceededAndFailed.Remove(parameter);
        }

        foreach (var parameter in ParametersFailed)
        {
            beyondSucceededAndFailed.Remove(parameter);
        }

        return beyondSucceededAndFailed.Keys.ToList();
    }

    private static bool TryMeasureTimeSpan(IDictionary<string, string> deepLink, out TimeSpan timeSpan)
    {
        timeSpan = TimeSpan.Zero;

        // The exportMarkerStart/exportMarkerStop pair is preferred. The exportStart/exportStop
        // pair is read only when either key of the first pair is missing.
        if (!deepLink.TryGetValue("exportMarkerStart", out string? start) || !deepLink.TryGetValue("exportMarkerStop", out string? end))
        {
            if (!deepLink.TryGetValue("exportStart", out start) || !deepLink.TryGetValue("exportStop", out end))
            {
                return false;
            }
        }

        string[] formats =
            [
                "yyyy-MM-dd-HHmmss-fffffffZ"
            ];

        // If either value fails the exact format, both are parsed again with the general invariant
        // parser after URL decoding. Start 10:00:00 and end 10:05:30 report "00:05:30".
        if ((DateTime.TryParseExact(start, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var startDateTime)
            && DateTime.TryParseExact(end, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var endDateTime))
            || ((DateTime.TryParse(HttpUtility.UrlDecode(start), CultureInfo.InvariantCulture, DateTimeStyles.None, out startDateTime)
            && DateTime.TryParse(HttpUtility.UrlDecode(end), CultureInfo.InvariantCulture, DateTimeStyles.None, out endDateTime))))
        {
            timeSpan = endDateTime - startDateTime;
            return true;
        }

        return false;
    }
}

/*
 * Shared JSON entry point for event payloads; it applies lenient options and hands the work to
 * JsonWrapper.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Diagnostics.CodeAnalysis;
using Lannetor.Component.Shared;

namespace Lannetor.Component.EventBridge.EventListener.Parsers;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public static class EventParser
{
    public static T? Deserialize<T>(string json)
    {
        // Options are built on each call. Case-insensitive names let "isEnabled" fill IsEnabled,
        // and quoted numbers such as "80.5" still read into double fields.
        var options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };

        return JsonWrapper.Deserialize<T>(json, options, true);
    }
}

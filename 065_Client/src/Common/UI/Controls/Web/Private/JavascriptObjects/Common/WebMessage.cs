/*
 * Describes the JSON message shape, mapping each lower-case wire name to a property through
 * JsonPropertyName. Arguments stay as raw JsonElement values instead of being converted when the
 * message is deserialized.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

internal sealed class WebMessage
{
    /// <summary>
    /// Value expected in Type for deep-link messages.
    /// </summary>
    internal const string DeepLinkType = "deepLink";

    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("url")]
    public string Url { get; set; }

    [JsonPropertyName("target")]
    public string Target { get; set; }

    [JsonPropertyName("method")]
    public string Method { get; set; }

    [JsonPropertyName("callId")]
    public string CallId { get; set; }

    [JsonPropertyName("args")]
    public JsonElement[] Args { get; set; }
}

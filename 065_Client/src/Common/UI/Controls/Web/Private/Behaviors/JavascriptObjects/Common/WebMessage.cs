/*
 * Shape of a JSON message posted by web content. It is either a deep link with a url, or a method
 * call naming a target object, method, call id and arguments.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

internal sealed class WebMessage
{
    internal const string DeepLinkType = "deepLink";

    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("url")]
    public string? Url { get; set; }

    [JsonPropertyName("target")]
    public string? Target { get; set; }

    [JsonPropertyName("method")]
    public string? Method { get; set; }

    [JsonPropertyName("callId")]
    public string? CallId { get; set; }

    /// <summary>
    /// Arguments stay as raw JSON so that each one can be decoded later to its parameter's type.
    /// </summary>
    [JsonPropertyName("args")]
    public JsonElement[]? Args { get; set; }
}

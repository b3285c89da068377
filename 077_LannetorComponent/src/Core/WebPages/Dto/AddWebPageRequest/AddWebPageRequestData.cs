using System.Text.Json.Serialization;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
/// <summary>
/// Page data for registering a new web page.
/// </summary>
public class AddWebPageRequestData
{
    [JsonPropertyName("names")] public required LanguageContainer Names { get; init; }

    /// <summary>
    /// A new GUID per instance unless set, so two requests built separately never share a key.
    /// </summary>
    [JsonPropertyName("key")] public string Key { get; set; } = Guid.NewGuid().ToString();

    /// <summary>
    /// Defaults to "telvonex_lannetor"; update requests use the same default.
    /// </summary>
    [JsonPropertyName("pluginId")] public string ComponentId { get; set; } = "telvonex_lannetor";

    [JsonPropertyName("uri")] public required string Uri { get; init; }

    [JsonPropertyName("tooltips")] public required LanguageContainer ToolTips { get; init; }

    [JsonPropertyName("type")] public required string Type { get; init; }

[JsonPropertyName("productionStatus")] public string ProductionStatus { get; init; } = "Preview";

    [JsonPropertyName("groupNames")] public required LanguageContainer GroupNames { get; init; }

    [JsonPropertyName("icon")] public Icon Icon { get; init; } = new Icon();

    [JsonPropertyName("userPermission")] public required string UserPermission { get; init; }

    /// <summary>
    /// The help topic id referencing the web page helptext in the web UI
    /// </summary>
    [JsonPropertyName("helpTopicId")] public required string HelpTopicId { get; init; }
}

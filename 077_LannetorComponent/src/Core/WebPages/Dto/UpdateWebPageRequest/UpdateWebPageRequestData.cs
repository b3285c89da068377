using System.Text.Json.Serialization;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
/// <summary>
/// Full page data for an update, with the same JSON names as an add request except that a
/// "webPageId" replaces "key".
/// </summary>
public class UpdateWebPageRequestData
{
    [JsonPropertyName("webPageId")] public required WebPageIdDto WebPageId { get; set; }

    [JsonPropertyName("names")] public required LanguageContainer Names { get; set; }

    /// <summary>
    /// Defaults to "telvonex_lannetor", sent as "pluginId"; keep it matching the add request so the
    /// update targets the same plugin.
    /// </summary>
    [JsonPropertyName("pluginId")] public string ComponentId { get; set; } = "telvonex_lannetor";

    [JsonPropertyName("uri")] public required string Uri { get; set; }

    [JsonPropertyName("tooltips")] public required LanguageContainer ToolTips { get; set; }

    [JsonPropertyName("type")] public required string Type { get; set; }

    /// <summary>
    /// Defaults to "Preview" unless the caller sets it.
    /// </summary>
    [JsonPropertyName("productionStatus")] public string ProductionStatus { get; set; } = "Preview";

    [JsonPropertyName("groupNames")] public required LanguageContainer GroupNames { get; set; }

    /// <summary>
    /// A fresh Icon, so the default SVG is read per request.
    /// </summary>
    [JsonPropertyName("icon")] public Icon Icon { get; set; } = new Icon();

    [JsonPropertyName("userPermission")] public required string UserPermission { get; set; }
    
    /// <summary>
    /// The help topic id referencing the web page helptext in the web UI
    /// </summary>
    [JsonPropertyName("helpTopicId")] public required string HelpTopicId { get; init; }
}

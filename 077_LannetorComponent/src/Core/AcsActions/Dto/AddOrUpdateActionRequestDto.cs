/*
 * Builds the JSON body for adding or updating an ACS action, with each property mapped to a plugin
 * field name. Callers must set only the action id, names and parameters. The component id, group
 * names and descriptions, production status and help topic fall back to fixed defaults.
 */
using Lannetor.Component.Core.Shared;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AcsActions.Dto;

public class AddOrUpdateActionRequestDto
{
    [JsonPropertyName("pluginActionId")]
    public required string AcsActionId { get; set; }

    [JsonPropertyName("pluginId")]
    public string ComponentId { get; set; } = "telvonex_lannetor";

    [JsonPropertyName("names")]
    public required LanguageContainer Names { get; set; }

    [JsonPropertyName("groupNames")]
    public LanguageContainer GroupNames { get; set; } = new("TELVONEX Audio Manager Pro");

    [JsonPropertyName("groupDescriptions")]
    public LanguageContainer GroupDescriptions { get; set; } = new("TELVONEX Audio Manager Pro");

    [JsonPropertyName("groupProductionStatus")]
    public string GroupProductionStatus { get; set; } = "Preview";

    [JsonPropertyName("helpTopicId")]
    public string HelpTopicId { get; init; } = "create-audio-manager-actions";

    /// <summary>
    /// MinLength(1) makes data annotation validation reject an empty parameter list.
    /// </summary>
    [JsonPropertyName("parameters")]
	[MinLength(1)]
    public required List<ActionParametersDto> Parameters { get; set; }
}

/*
 * Builds the body for removing one action. The plugin id is a fixed, getter-only value, so callers
 * cannot set it.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AcsActions.Dto
{
    public class RemoveActionRequestDto
    {
        [JsonPropertyName("pluginId")]
        public string PluginId {  get { return "telvonex_lannetor"; } }

        [JsonPropertyName("pluginActionId")]
        public required string PluginActionId { get; set; }
    }
}

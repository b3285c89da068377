/*
 * Builds the request body for listing actions; the component id is serialized under PluginId.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AcsActions.Dto
{
    public class GetActionsRequestDto
    {
        [JsonPropertyName("PluginId")]
        public string ComponentId { get; set; } = "telvonex_lannetor";

    }
}

/*
 * Request body that sets a target's enabled state under the JSON key "enabled".
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.Target.Dto;

#region State
public class TargetStateChangeRequestDto
{
    [JsonPropertyName("enabled")]
    public required bool Enabled { get; set; }
}
#endregion

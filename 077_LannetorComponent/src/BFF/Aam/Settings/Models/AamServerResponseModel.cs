/*
 * Pairs a server's AamServerStatus with its client-facing model, serialized as the JSON properties
 * "status" and "server".
 */
using System.Text.Json.Serialization;
using Lannetor.Component.BFF.Aam.Settings.Consumers.Messages;

namespace Lannetor.Component.BFF.Aam.Settings.Models;

public class AamServerResponseModel
{
    [JsonPropertyName("status")]
    public required AamServerStatus Status { get; set; }
    
    [JsonPropertyName("server")]
    public required AamServerModel Server { get; set; }
}

/*
 * Deny and allow lists for publishing; unset lists stay null and are omitted by the serialization
 * context.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

public class Publish
{
    [JsonPropertyName("deny")]
    public IList<string> Deny { get; set; }
    [JsonPropertyName("allow")]
    public IList<string> Allow { get; set; }
}

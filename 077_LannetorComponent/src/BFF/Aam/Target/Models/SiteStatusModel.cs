/*
 * Site entry written with camelCase JSON names. Id is required and set only at creation, and
 * Enabled may stay null.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.BFF.Aam.Target.Models
{
    public class SiteStatusModel
    {
        [JsonPropertyName("id")]
        public required string Id { get; init; }
        [JsonPropertyName("niceName")]
        public string NiceName { get; set; }
        [JsonPropertyName("enabled")]
        public bool? Enabled { get; set; } 
    }
}

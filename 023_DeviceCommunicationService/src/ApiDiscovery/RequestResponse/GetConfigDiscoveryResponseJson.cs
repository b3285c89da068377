/*
 * Model for the config discovery reply. Either an apis object or a configuration_units object
 * fills the same GetConfigDiscoveryData, whose cert, oidcsetup and ssh entries the service turns
 * into Capabilities flags by presence alone. Each entry's v1 descriptor holds documentation, model
 * and REST endpoint strings plus a state and a version.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetConfigDiscoveryResponseJson
    {
        [JsonPropertyName("apis")]
        public GetConfigDiscoveryData? Apis { get; set; }
        
        /// <summary>
        /// Both accessors go through Apis, so whichever key the device sends lands in one place,
        /// and if both appear, the later one in the JSON overwrites the earlier.
        /// </summary>
        [JsonPropertyName("configuration_units")]
        public GetConfigDiscoveryData? ConfigurationUnits
        {
            get => Apis;
            set
            {
                Apis = value;
            }
        }
    }
    
    public class GetConfigDiscoveryData
    {
        /// <summary>
        /// An entry that is present, even as an empty object like {}, sets its flag, while a JSON
        /// null or a missing key does not.
        /// </summary>
        [JsonPropertyName("cert")]
        public Cert? Cert { get; set; }
        [JsonPropertyName("oidcsetup")]
        public OidcSetup? OidcSetup { get; set; }
        [JsonPropertyName("ssh")]
        public Ssh? Ssh { get; set; }
    }

    public class Cert
    {
        [JsonPropertyName("v1")]
        public V1? V1 { get; set; }
    }

    public class OidcSetup
    {
        [JsonPropertyName("v1")]
        public V1? V1 { get; set; }
    }

    public class Ssh
    {
        [JsonPropertyName("v1")]
        public V1? V1 { get; set; }
    }
    public class V1
    {
        [JsonPropertyName("doc")]
        public string? Doc { get; set; }
        [JsonPropertyName("doc_html")]
        public string? DocHtml { get; set; }
        [JsonPropertyName("model")]
        public string? Model { get; set; }
        [JsonPropertyName("rest_api")]
        public string? RestApi { get; set; }
        [JsonPropertyName("rest_openapi")]
        public string? RestOpenapi { get; set; }
        [JsonPropertyName("rest_ui")]
        public string? RestUi { get; set; }
        [JsonPropertyName("state")]
        public string? State { get; set; }
        [JsonPropertyName("version")]
        public string? Version { get; set; }
    }
}

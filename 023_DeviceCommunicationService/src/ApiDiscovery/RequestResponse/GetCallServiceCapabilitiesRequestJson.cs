/*
 * Request body for the call-service capability query, which serializes to an object with one
 * namespaced key.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetCallServiceCapabilitiesRequestJson
    {
        public GetCallServiceCapabilitiesRequestJson()
        {
            AxcallGetServiceCapabilitiesRequest = new AxcallGetServiceCapabilitiesRequest();
        }

        [JsonPropertyName("axcall:GetServiceCapabilities")]
        public AxcallGetServiceCapabilitiesRequest AxcallGetServiceCapabilitiesRequest { get; set; }
    }

    /// <summary>
    /// Has no members, so it serializes as an empty JSON object, {}.
    /// </summary>
    public class AxcallGetServiceCapabilitiesRequest
    {
        
    }
}

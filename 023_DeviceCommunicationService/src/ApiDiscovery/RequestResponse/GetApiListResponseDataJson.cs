/*
 * Holds the data object's apiList array, and a missing key leaves it null, which the service turns
 * into an empty list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetApiListResponseDataJson
    {
        [JsonPropertyName("apiList")]
        public List<GetApiListResponseApiListItemJson>? ApiList { get; set; }
    }
}

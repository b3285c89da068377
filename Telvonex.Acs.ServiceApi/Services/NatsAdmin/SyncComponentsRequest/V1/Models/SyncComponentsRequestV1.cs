using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models
{
    public class SyncComponentsRequestV1
    {
        /// <summary>
        /// Ids of every component that should have a broker user.
        /// </summary>
        [JsonPropertyName("componentIds")]
        public List<string> ComponentIds { get; set; }
    }
}

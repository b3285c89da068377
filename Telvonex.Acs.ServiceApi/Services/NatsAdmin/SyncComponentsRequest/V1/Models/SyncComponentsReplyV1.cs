using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models
{
    public class SyncComponentsReplyV1
    {
        [JsonPropertyName(PayloadJsonParameterNames.ReplyStatus)]
        public ReplyStatusV1 ReplyStatus { get; set; }
    }
}

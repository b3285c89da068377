using System.Text.Json.Serialization;

namespace Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1
{
    public class ReplyStatusV1
    {
        [JsonPropertyName("statusCode")]
        public int StatusCode { get; set; }

        [JsonPropertyName("statusMessage")]
        public string StatusMessage { get; set; }
    }
}

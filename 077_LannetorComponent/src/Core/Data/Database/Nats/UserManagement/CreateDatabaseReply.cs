using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Lannetor.Component.Core.Data.Database.Nats.UserManagement;

[MessageId("createDatabaseReply")]
[MessageVersion(AcpMessageVersion.MessageVersion100)]
[HeaderVersion(AcpHeaderVersion.HeaderVersion200)]
public class CreateDatabaseReply
{
    [JsonPropertyName(PayloadJsonParameterNames.DatabaseFullName)]
    public string FullName { get; init; } = string.Empty;

    [JsonPropertyName(PayloadJsonParameterNames.ReplyStatus)]
    public required ReplyStatusV1 ReplyStatus { get; init; }
}

using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;

namespace Lannetor.Component.Core.Data.Database.Nats.UserManagement;

[MessageId("createDatabaseRequest")]
[MessageVersion(AcpMessageVersion.MessageVersion100)]
[HeaderVersion(AcpHeaderVersion.HeaderVersion200)]
public class CreateDatabaseRequest
{
    [JsonPropertyName(PayloadJsonParameterNames.ComponentId)]
    public required string ComponentId { get; init; }

    [JsonPropertyName(PayloadJsonParameterNames.DatabaseName)]
    public required string DatabaseName { get; init; }
}

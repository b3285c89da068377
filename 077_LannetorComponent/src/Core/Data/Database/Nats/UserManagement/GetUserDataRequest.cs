using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.Data.Database.Nats.UserManagement;

/// <summary>
/// All the needed information needed to return the database properties used by the specific component from the user management component
/// </summary>
[MessageId("getUserDataRequest")]
[MessageVersion(AcpMessageVersion.MessageVersion100)]
[HeaderVersion(AcpHeaderVersion.HeaderVersion200)]
public class GetUserDataRequest
{
    /// <summary>
    /// The identity for the component which is requesting the database credentials
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ComponentId)]
    public required string ComponentId { get; init; }
}

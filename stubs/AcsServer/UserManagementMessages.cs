// Stands in for the ACS server's side of the user-management channel: the same subject and JSON
// as the component's Core/Data/Database/Nats/UserManagement messages.
using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace AcsServer;

[Channel("acs.userManagement.v1")]
public interface IUserManagementRequestsChannel : IChannel
{
}

[MessageId("getUserDataRequest")]
public class GetUserDataRequest
{
    [JsonPropertyName("componentId")]
    public string ComponentId { get; set; } = "";
}

[MessageId("getUserDataReply")]
public class GetUserDataReply
{
    [JsonPropertyName("serverIp")] public string Host { get; set; } = "";
    [JsonPropertyName("serverPort")] public int Port { get; set; }
    [JsonPropertyName("serverUsername")] public string Username { get; set; } = "";
    [JsonPropertyName("serverPassword")] public string Password { get; set; } = "";
    [JsonPropertyName("serverDefaultTableName")] public string DefaultTableName { get; set; } = "";
    [JsonPropertyName("databases")] public List<DatabaseEntry> Databases { get; set; } = [];
    [JsonPropertyName("replyStatus")] public ReplyStatusV1 ReplyStatus { get; set; } = new();
}

public class DatabaseEntry
{
    [JsonPropertyName("databaseName")] public string Name { get; set; } = "";
    [JsonPropertyName("databaseFullName")] public string FullName { get; set; } = "";
}

[MessageId("createDatabaseRequest")]
public class CreateDatabaseRequest
{
    [JsonPropertyName("componentId")] public string ComponentId { get; set; } = "";
    [JsonPropertyName("databaseName")] public string DatabaseName { get; set; } = "";
}

[MessageId("createDatabaseReply")]
public class CreateDatabaseReply
{
    [JsonPropertyName("databaseFullName")] public string FullName { get; set; } = "";
    [JsonPropertyName("replyStatus")] public ReplyStatusV1 ReplyStatus { get; set; } = new();
}

using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using System.Text.Json.Serialization;


namespace Lannetor.Component.Core.Data.Database.Nats.UserManagement;

/// <summary>
/// Represents the reply when the component from the user management service is requested with the component id
/// </summary>
[MessageId("getUserDataReply")]
[MessageVersion(AcpMessageVersion.MessageVersion100)]
[HeaderVersion(AcpHeaderVersion.HeaderVersion200)]
public class GetUserDataReply
{
    /// <summary>
    /// The host name used by TimescaleDB to connect to any database
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ServerIp)]
    public string Host { get; init; } = string.Empty;

    /// <summary>
    /// The host port used by TimescaleDB
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ServerPort)]
    public required int Port { get; init; }

    /// <summary>
    /// The username for the TimescaleDB user account with which the current component can create databases
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ServerUsername)]
    public string Username { get; init; } = string.Empty;

    /// <summary>
    /// The password for the TimescaleDB user account with which the current component can create databases
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ServerPassword)]
    public string Password { get; init; } = string.Empty;

    /// <summary>
    /// The name of the table within the database within which data wil be consumed from
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ServerDefaultTableName)]
    public string DefaultTableName { get; init; } = string.Empty;

    /// <summary>
    /// A list of objects containing the details of the database
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.Databases)]
    public List<Databases> Databases { get; init; } = [];

    /// <summary>
    /// A list of objects containing the details of the table spaces
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.Tablespaces)]
    public List<TableSpaces> Tablespaces { get; init; } = [];

    /// <summary>
    /// Both Port and ReplyStatus are required, so a reply must always set them even when it reports
    /// a failure. The connection fields fall back to empty strings when they are missing.
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.ReplyStatus)]
    public required ReplyStatusV1 ReplyStatus { get; init; }
}


/// <summary>
/// Represents details of an instance of a table space
/// </summary>
public class TableSpaces
{
    /// <summary>
    /// The short name for the instance of a table space
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.TableSpaceName)]
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// The full name for the instance of a table space
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.TableSpaceFullName)]
    public string FullName { get; init; } = string.Empty;
}

/// <summary>
/// Represents details of an instance of a database
/// </summary>
public class Databases
{
    /// <summary>
    /// The short name for the instance of a database
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.DatabaseName)]
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// The full name for the instance of a database
    /// </summary>
    [JsonPropertyName(PayloadJsonParameterNames.DatabaseFullName)]
    public string FullName { get; init; } = string.Empty;
}

/*
 * Defines the connection status sent to clients as JSON, with camel-case names fixed by
 * attributes, and the result of validating a connection with an optional certificate thumbprint.
 */
using Lannetor.Component.Clients.Aam.Dto;
using System.Net;
using System.Text.Json.Serialization;

using Lannetor.Component.Core.AamConnection;

namespace Lannetor.Component.BFF.Aam.Connection.Models;

public class ConnectionModel
{
    [JsonPropertyName("status")]
    public ConnectionStatus Status { get; set; }

    [JsonPropertyName("statusMessage")]
    public string StatusMessage { get; set; }

    /// <summary>
    /// Nullable, so it serializes as null when no HTTP status is set.
    /// </summary>
    [JsonPropertyName("statusCode")]
    public HttpStatusCode? StatusCode { get; set; }

    /// <summary>
    /// Defaults to empty, so an unset URL serializes as an empty string rather than null.
    /// </summary>
    [JsonPropertyName("url")]
    public string Url { get; set; } = string.Empty;

    [JsonPropertyName("reconnecting")]
    public bool Reconnecting { get; set; }

    [JsonPropertyName("siteId")]
    public string SiteId { get; set; }
}

public class ValidateConnectionResponseModel
{
    public required bool Success { get; set; }
    public string CertificateThumbprint { get; set; }

}

using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.ServerInfo.Dto;

// ReSharper disable InconsistentNaming -- needed for mapping

/// <summary>
/// Metadata about the currently connected lannetor server instance.
/// </summary>
public class ServerInfoDto
{
    public required string SiteName { get; set; }
    public string? SiteId { get; set; }
    public required string ServerName { get; set; }
    public required string ServerVersion { get; set; }
    public required List<string> ApiVersions { get; set; }
    public string ServerIp { get; set; } = string.Empty;
    public List<string> ServerIps { get; set; } = new();
    public required int ServerPort { get; set; }
    public required string Locale { get; set; }
    public required string TimeZone { get; set; }

    /// <summary>
    /// on backend lannetor this property is called licensingStatus
    /// </summary>
    [JsonPropertyName("licensingStatus")]
    public required bool IsLicensed { get; set; }

    /// <summary>
    /// on backend lannetor this property is called licenseUntil
    /// </summary>
    [JsonPropertyName("licenseUntil")]
    public required DateTime? LicensedUntil { get; set; }

    /// <summary>
    /// on backend lannetor this property is called trialActive
    /// </summary>
    [JsonPropertyName("trialActive")]
    public required bool IsTrial { get; set; }

}

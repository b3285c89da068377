using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.Settings.Dto;
/// <summary>
/// Holds the connection credentials; the validation limits are checked only where data annotations
/// are run.
/// </summary>
public class AamSettingsDto
{
    /// <summary>
    /// Thumbprint (SHA1 hash of certificate) for choosing a certificate
    /// </summary>
    [MaxLength(1024)]
    public string? CertificateThumbprint { get; init; }

    /// <summary>
    /// The aam URL
    /// </summary>
    [MaxLength(1024)]
    public required string Url { get; set; } = "";
    
    /// <summary>
    /// Username of the lannetor api user
    /// </summary>
    [MinLength(1)]
    [MaxLength(255)]
    public required string Username { get; init; } = "";

    /// <summary>
    /// Password of the lannetor api user
    /// </summary>
    [MinLength(1)]
    [MaxLength(255)]
    public required string Password { get; init; } = "";

    /// <summary>
    /// The aam's Guid in string form to monitor correct aam behavior
    /// </summary>
    [MinLength(36)]
    [MaxLength(36)]
    public string? AamSiteId { get; set; }
}

/// <summary>
/// Carries only fields that can be shown without exposing the username, password or certificate
/// thumbprint.
/// </summary>
public class NonSensitiveAamSettingsDto
{
    /// <summary>
    /// The date when the connection to the aam was established;
    /// null if it isn't
    /// </summary>
    public DateTime? ConnectedSince { get; set; }

    /// <summary>
    /// The connected url to the lannetor software
    /// </summary>
    public string ConnectedUrl { get; set; } = string.Empty;
}

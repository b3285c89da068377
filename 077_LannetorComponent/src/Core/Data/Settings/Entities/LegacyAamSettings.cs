using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.Data.Settings.Entities;

/// <summary>
/// Legacy AamSettings class to describe the settings of AAM to connect.
/// </summary>
public class LegacyAamSettings
{
    /// <summary>
    /// Gets or sets ID
    /// </summary>
    [Key]
    public long Id { get; set; }
    
    /// <summary>
    /// Gets or sets URL
    /// </summary>
    public required string Url { get; set; }

    /// <summary>
    /// Gets or sets certificate thumbprint
    /// </summary>
    public string? CertificateThumbprint { get; set; }        
    
    /// <summary>
    /// Unlike AamSettings, the legacy type carries no length annotations, so values longer than
    /// 1024 characters can exist here and exceed the limits on the new columns.
    /// </summary>
    public required string ApiUsername { get; set; }

    public required string ApiPassword { get; set; }
    
    /// <summary>
    /// Gets or sets the timestamp of when the connection was established.
    /// </summary>
    public DateTime? EstablishedConnection { get; set; }

    /// <summary>
    /// Converts a <see cref="LegacyAamSettings"/> instance implicitly to an <see cref="AamSettings"/> instance.
    /// </summary>
    /// <param name="settings">The <see cref="LegacyAamSettings"/> instance.</param>
    /// <returns>A new instance of <see cref="AamSettings"/>.</returns>
    public static implicit operator AamSettings(LegacyAamSettings settings)
    {
        // The Id is kept so the converted row keeps its identity; AamSiteId has no legacy
        // counterpart and is left null.
        return new AamSettings()
        {
            Id = settings.Id,
            Url = settings.Url,
            CertificateThumbprint = settings.CertificateThumbprint,
            ApiUsername = settings.ApiUsername,
            ApiPassword = settings.ApiPassword,
            EstablishedConnection = settings.EstablishedConnection,
        };
    }
}

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lannetor.Component.Core.Data.Settings.Entities;

/// <summary>
/// Database model for AAM Pro, holding connection information.
/// </summary>
[Table("aam_settings")]
public class AamSettings
{
    /// <summary>
    /// Gets or sets ID
    /// </summary>
    [Key]
    [Column("id")]
    public long Id { get; set; }
    
    /// <summary>
    /// Gets or sets URL
    /// </summary>
    [Column("url")]
    [MaxLength(1024)]
    public required string Url { get; set; }

    /// <summary>
    /// Gets or sets certificate thumbprint
    /// </summary>
    [Column("certificate_thumbprint")]
    [MaxLength(1024)]
    public string? CertificateThumbprint { get; set; }        

    /// <summary>
    /// The data annotations limit the username to between 1 and 1024 characters; an empty string
    /// fails MinLength validation.
    /// </summary>
    [Column("api_username")]
    [MinLength(1)]
    [MaxLength(1024)]
    public required string ApiUsername { get; set; }

    /// <summary>
    /// The password is mapped to the api_password column as the string it holds, with the same 1 to
    /// 1024 length rule as the username.
    /// </summary>
    [Column("api_password")]
    [MinLength(1)]
    [MaxLength(1024)]
    public required string ApiPassword { get; set; }
    
    /// <summary>
    /// Gets or sets the timestamp of when the connection was established.
    /// </summary>
    [Column("established_connection")]
    public DateTime? EstablishedConnection { get; set; }
    
    /// <summary>
    /// Gets or sets the AAM Site ID
    /// </summary>
    [Column("aam_site_id")]
    public string? AamSiteId { get; set; }
    
    /// <summary>
    /// Implicit conversion from <see cref="AamSettings"/> to <see cref="Lannetor.Component.Core.Settings.Dto.AamSettingsDto"/>.
    /// </summary>
    public static implicit operator Lannetor.Component.Core.Settings.Dto.AamSettingsDto?(AamSettings? settings)
    {
        // A null entity gives a null DTO, so callers can convert a lookup that found nothing
        // without checking first.
        if (settings == null)
        {
            return null;
        }
        // EstablishedConnection and Id are not carried over; the DTO holds only what is needed to
        // connect.
        return new Lannetor.Component.Core.Settings.Dto.AamSettingsDto()
        {
            Url = settings.Url,
            Username = settings.ApiUsername,
            Password = settings.ApiPassword,
            CertificateThumbprint = settings.CertificateThumbprint,
            AamSiteId = settings.AamSiteId
        };
    }
}

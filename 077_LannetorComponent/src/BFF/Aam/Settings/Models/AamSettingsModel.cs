/*
 * AAM connection settings with validation bounds: URL and thumbprint 1–1024 characters, username
 * and password 1–255, and an unchecked site id.
 */
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.BFF.Aam.Settings.Models;

public class AamSettingsModel
{
    [Length(1, 1024)]
    public required string Url { get; set; }

    [Length(1, 255)]
    public required string Username { get; init; }

    [Length(1, 255)]
    public required string Password { get; init; }

    [Length(1, 1024)]
    public string? CertificateThumbprint { get; init; }
    public string? AamSiteId { get; init; }
}

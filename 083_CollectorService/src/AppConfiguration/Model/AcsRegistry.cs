using Microsoft.Extensions.Configuration;

namespace CollectorService.AppConfiguration.Model;

/// <summary>
/// Defaults are the empty Guid and an empty string, so an unbound record equals a new instance.
/// </summary>
public sealed record AcsRegistry
{
    /// <summary>
    /// The ACS API key used by the collector component for the external API, which is its only way
    /// of communicating with anyone above it in the chain of components.
    /// </summary>
    [ConfigurationKeyName("Protected:ExternalApiKey")]
    public Guid ExternalApiKey { get; init; }

    /// <summary>
    /// A file path containing the vendor public certificate, used for authentication with the 
    /// core vendor ACS API rather than our own external API.
    /// </summary>
    [ConfigurationKeyName("ExternalApiPublicCertificatePath")]
    public string ExternalApiPublicCertificatePath { get; init; } = string.Empty;
}

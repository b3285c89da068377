/*
 * Settings for the external API: a GUID key read from the nested "Protected:ExternalApiKey" entry,
 * and a certificate path that defaults to empty.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace NatsAdmin.AppConfiguration.Model;

public sealed record AcsRegistry
{
    [ConfigurationKeyName("Protected:ExternalApiKey")]
    public Guid ExternalApiKey { get; init; }

    [ConfigurationKeyName("ExternalApiPublicCertificatePath")]
    public string ExternalApiPublicCertificatePath { get; init; } = string.Empty;
}

/*
 * Settings service: a TryGet read, add with a user token, remove, and a non-sensitive view.
 */
using Lannetor.Component.Core.Settings.Dto;
using System.Diagnostics.CodeAnalysis;

namespace Lannetor.Component.Core.Settings.Services;

public interface ISettingsService
{
    /// <summary>
    /// NotNullWhen(true) lets callers use aamSettings without a null check after a true result.
    /// </summary>
    public bool TryGetAamSettings([NotNullWhen(true)] out AamSettingsDto? aamSettings);

    public Task<AamSettingsDto?> AddAamSettingsAsync(AamSettingsDto aamSettings, string userToken, CancellationToken ct);

    public Task<bool> RemoveAamSettingsAsync();

    public NonSensitiveAamSettingsDto GetNonSensitiveSettings();
}

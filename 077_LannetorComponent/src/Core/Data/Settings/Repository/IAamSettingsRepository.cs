/*
 * Settings persistence with synchronous read, credential clearing and a non-sensitive view, and
 * asynchronous add, update and remove. RemoveAamSettingsAsync takes no token, unlike add and
 * update.
 */
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Settings.Dto;

namespace Lannetor.Component.Core.Data.Settings.Repository;

public interface IAamSettingsRepository
{
    AamSettings? GetAamSettings();

    Task<AamSettings?> AddAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken);

    Task<bool> RemoveAamSettingsAsync();

    Task<AamSettings?> UpdateAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken);

    AamSettings? ClearCredentials();

    NonSensitiveAamSettingsDto GetNonSensitiveSettings(CancellationToken cancellationToken);
}

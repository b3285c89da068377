/*
 * Contract for getting, adding, updating and removing AamSettings, with a separate DTO for
 * non-sensitive values.
 */
using System.Threading;
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Settings.Dto;

namespace Lannetor.Component.Core.Data.Settings.Repository;

public interface IAamSettingsScopedRepository
{
    public AamSettings GetAamSettings();
    Task<AamSettings> AddAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken);
    /// <summary>
    /// Removal takes no cancellation token, unlike add and update, and returns its outcome as a
    /// bool.
    /// </summary>
    Task<bool> RemoveAamSettingsAsync(AamSettings settings);
    Task<AamSettings> UpdateAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken);
    NonSensitiveAamSettingsDto GetNonSensitiveSettings(CancellationToken cancellationToken);
}

/*
 * Lets a long-lived caller use the settings repository by opening a fresh DI scope for each call.
 * Each method resolves IAamSettingsRepository inside that scope and disposes the scope when it
 * exits, so every operation gets its own scoped dependencies.
 */
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Settings.Dto;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Core.Data.Settings.Repository;

public class AamSettingsScopedRepository(IServiceProvider serviceProvider) : IAamSettingsScopedRepository
{
    private readonly IServiceProvider _serviceProvider = serviceProvider;
    public AamSettings? GetAamSettings()
    {
        // The scope lives only for this call; whatever the repository returns is used after the
        // scope is disposed.
        using var scope = _serviceProvider.CreateScope();

        var repository = scope.ServiceProvider.GetRequiredService<IAamSettingsRepository>();
        return repository.GetAamSettings();
    }

    public async Task<AamSettings> AddAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken)
    {
        // Because the method awaits, the using declaration disposes the scope only after the
        // repository task finishes, not when the task is first returned.
        using var scope = _serviceProvider.CreateScope();

        var repository = scope.ServiceProvider.GetRequiredService<IAamSettingsRepository>();
        return await repository.AddAamSettingsAsync(settings, cancellationToken);
    }
    public async Task<bool> RemoveAamSettingsAsync(AamSettings settings)
    {
        using var scope = _serviceProvider.CreateScope();

        var repository = scope.ServiceProvider.GetRequiredService<IAamSettingsRepository>();
        return await repository.RemoveAamSettingsAsync(settings);
    }
    public async Task<AamSettings> UpdateAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken)
    {
        using var scope = _serviceProvider.CreateScope();

        var repository = scope.ServiceProvider.GetRequiredService<IAamSettingsRepository>();
        return await repository.UpdateAamSettingsAsync(settings, cancellationToken);
    }
    public NonSensitiveAamSettingsDto GetNonSensitiveSettings(CancellationToken cancellationToken) 
    {
        using var scope = _serviceProvider.CreateScope();

        var repository = scope.ServiceProvider.GetRequiredService<IAamSettingsRepository>();
        return repository.GetNonSensitiveSettings(cancellationToken);
    }

}

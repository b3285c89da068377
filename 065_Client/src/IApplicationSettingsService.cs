/*
 * Loads or creates, saves, and upgrades the application settings, falling back to defaults.
 */
namespace Client;

public interface IApplicationSettingsService
{
    void LoadOrCreate();
    void Save();
    void UpgradeAndLoadDefault();
}

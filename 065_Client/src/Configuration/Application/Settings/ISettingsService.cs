/*
 * Saves settings and loads them by path. The new() constraint lets the settings type be
 * constructed.
 */
using Client.Common.Settings;
namespace Client.Configuration.Application.Settings
{
    public interface ISettingsService
    {
        void Save<T>(SettingsBase<T> settings) where T : new();

        T LoadOrCreate<T>(string path)
            where T : SettingsBase<T>, new();
    }
}

using System.Security.Principal;
using CA.Core.ApplicationSettings;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Client settings live in the client settings file, user settings in the current Windows user's
    /// file of the user settings folder.
    /// </summary>
    internal class SettingsFileProvider : ISettingsLoaderProvider, ISettingsSaverProvider
    {
        private readonly ILocations locations;

        public SettingsFileProvider(ILocations locations)
        {
            this.locations = locations;
        }

        public ISettingsLoader Provide(SettingsKey key)
        {
            return new SettingsLoader(GetFilePath(key));
        }

        ISettingsSaver ISettingsSaverProvider.Provide(SettingsKey key)
        {
            return new SettingsSaver(GetFilePath(key));
        }

        private string GetFilePath(SettingsKey key)
        {
            return key == SettingsKey.Client
                ? locations.ClientSettingsFilePathCurrentVersion
                : locations.GetUserAppSettingsFilePathCurrentVersion(WindowsIdentity.GetCurrent().User?.Value);
        }
    }
}

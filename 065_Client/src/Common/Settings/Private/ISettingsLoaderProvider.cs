using Client.Common.Settings.Private;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Provides a <see cref="ISettingsLoader" />.
    /// </summary>
    internal interface ISettingsLoaderProvider
    {
        /// <summary>
        /// Gets <see cref="ISettingsLoader"/> for the specified <see cref="SettingsKey"/>.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        ISettingsLoader Provide(SettingsKey key);
    }
}

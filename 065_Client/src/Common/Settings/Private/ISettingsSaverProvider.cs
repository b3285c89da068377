using Client.Common.Settings.Private;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Provides a <see cref="ISettingsSaver" />.
    /// </summary>
    internal interface ISettingsSaverProvider
    {
        /// <summary>
        /// Gets <see cref="ISettingsSaver"/> for the specified <see cref="SettingsKey"/>.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        ISettingsSaver Provide(SettingsKey key);
    }
}

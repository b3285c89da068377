using System;

namespace Client.Common.Settings
{
    /// <summary>
    /// Loads every registered settings group from its file and saves them back.
    /// </summary>
    public interface ISettingsService
    {
        void Load();

        void Save();

        void Save(Func<ISettings, bool> filter);
    }
}

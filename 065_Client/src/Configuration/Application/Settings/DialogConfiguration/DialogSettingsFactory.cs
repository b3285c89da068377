using System;
using System.Collections.Generic;

namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// The column settings of a dialog or view type: made once from its defaults on first use and shared by every
    /// instance of that type afterwards, so widths and columns the user changes carry over to the next instance.
    /// </summary>
    public static class DialogSettingsFactory
    {
        private static readonly Dictionary<string, IDialogSettings> SettingsByView = new Dictionary<string, IDialogSettings>();

        public static IDialogSettings Acquire<TView>(Func<IDialogSettings> defaultSettingsProvider)
        {
            var name = typeof(TView).FullName;
            lock (SettingsByView)
            {
                if (!SettingsByView.TryGetValue(name, out var settings))
                {
                    settings = defaultSettingsProvider();
                    settings.Name = name;
                    SettingsByView.Add(name, settings);
                }

                return settings;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Loads every settings group from the file of its key (upgrading old elements first) and saves
    /// them back, one file write per key. A group is written only when its element differs from the one it read or
    /// last wrote: a class that shares its element with another generation's (the other start's) class does not
    /// write the values it read over the other's changes.
    /// </summary>
    [SingleInstance]
    internal class SettingsService : ISettingsService
    {
        private readonly IReadOnlyList<ISettings> settings;

        private readonly ISettingsLoaderProvider loaderProvider;

        private readonly ISettingsSaverProvider saverProvider;

        private readonly ISettingsUpgrader upgrader;

        private readonly ISettingsErrorHandler errorHandler;

        private readonly Dictionary<ISettings, string> storedElements = new Dictionary<ISettings, string>();

        public SettingsService(IReadOnlyList<ISettings> settings, ISettingsLoaderProvider loaderProvider, ISettingsSaverProvider saverProvider, ISettingsUpgrader upgrader, ISettingsErrorHandler errorHandler)
        {
            this.settings = settings;
            this.loaderProvider = loaderProvider;
            this.saverProvider = saverProvider;
            this.upgrader = upgrader;
            this.errorHandler = errorHandler;
        }

        public void Load()
        {
            foreach (var group in settings.GroupBy(s => s.Key))
            {
                ISettingsLoader loader = null;
                Run(() => loader = loaderProvider.Provide(group.Key));
                foreach (var setting in group)
                {
                    Run(() =>
                    {
                        var element = loader?.ReadElement(setting);
                        var upgraded = loader == null ? null : upgrader.Upgrade(setting, element, loader.RootElement);
                        setting.Load(upgraded);
                        storedElements[setting] = upgraded == element ? setting.Save().ToString() : null;
                    });
                }
            }

            // Settings upgraded from an old layout are written back at once, then the steps clean up.
            if (upgrader.IsUpgraded)
            {
                Save();
                upgrader.CleanUp();
            }
        }

        public void Save()
        {
            Save(s => true);
        }

        public void Save(Func<ISettings, bool> filter)
        {
            foreach (var group in settings.Where(s => s.HasBeenLoaded && filter(s)).GroupBy(s => s.Key))
            {
                Run(() =>
                {
                    using (var saver = saverProvider.Provide(group.Key))
                    {
                        foreach (var setting in group)
                        {
                            var element = setting.Save().ToString();
                            if (!storedElements.TryGetValue(setting, out var stored) || stored != element)
                            {
                                saver.Save(setting);
                                storedElements[setting] = element;
                            }
                        }
                    }
                });
            }
        }

        private void Run(Action action)
        {
            bool retry;
            do
            {
                retry = false;
                try
                {
                    action();
                }
                catch (Exception e) when (errorHandler.Handle(e, out retry))
                {
                }
            }
            while (retry);
        }
    }
}

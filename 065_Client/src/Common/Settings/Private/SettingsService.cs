using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Loads every settings group from the file of its key (upgrading old elements first) and saves
    /// them back, one file write per key.
    /// </summary>
    [SingleInstance]
    internal class SettingsService : ISettingsService
    {
        private readonly IReadOnlyList<ISettings> settings;

        private readonly ISettingsLoaderProvider loaderProvider;

        private readonly ISettingsSaverProvider saverProvider;

        private readonly ISettingsUpgrader upgrader;

        private readonly ISettingsErrorHandler errorHandler;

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
                        setting.Load(loader == null ? null : upgrader.Upgrade(setting, element, loader.RootElement));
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
                            saver.Save(setting);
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

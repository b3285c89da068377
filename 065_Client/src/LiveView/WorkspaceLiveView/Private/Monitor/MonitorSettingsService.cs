/*
 * Keeps each screen's monitor choice in the live view user settings, where a MonitorConfiguration
 * pairs a screen index with a layout item id. Screens lists the current screens that have such an
 * entry. Every lookup matches on Screen.Index through GetByScreen, so an entry follows a screen's
 * index, not its device name.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Common.UI;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView.Monitor;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;
using MonitorConfiguration = Client.Views.Settings.MonitorConfiguration;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public class MonitorSettingsService : IMonitorSettingsService
    {
        private readonly IScreenService screenService;
        private readonly ILiveViewUserSettings liveViewUserSettings;

        public MonitorSettingsService(IScreenService screenService, ILiveViewUserSettings liveViewUserSettings)
        {
            this.screenService = screenService;
            this.liveViewUserSettings = liveViewUserSettings;
        }

        public IEnumerable<Screen> Screens
        {
            get { return screenService.Screens.Where(HasConfigurationFor); }
        }

        public void UpdateSettings(Screen screen, LayoutItem layoutItem)
        {
            AddOrUpdate(screen, layoutItem);
        }

        public void RemoveSetting(Screen screen)
        {
            RemoveConfiguration(screen);
        }

        /// <summary>
        /// Expects a screen listed by Screens, because for a screen without an entry GetByScreen
        /// returns null.
        /// </summary>
        public int GetLayoutItemId(Screen screen)
        {
            var configuration = GetByScreen(screen);
            return configuration.LayoutItemId;
        }

        private bool HasConfigurationFor(Screen screen)
        {
            var configuration = GetByScreen(screen);
            return (configuration != null);
        }

        private void AddOrUpdate(Screen screen, LayoutItem layoutItem)
        {
            // The old entry is removed first, so a layout item without an id leaves the screen
            // with no entry at all rather than keeping the previous one.
            RemoveConfiguration(screen);

            if (!layoutItem.Id.HasValue)
            {
                return;
            }

            var configuration = new MonitorConfiguration
            {
                LayoutItemId = layoutItem.Id.Value,
                ScreenIndex = screen.Index
            };

            liveViewUserSettings.MonitorConfigurations.Add(configuration);
        }

        private void RemoveConfiguration(Screen screen)
        {
            var configuration = GetByScreen(screen);

            // Repeats the lookup until none is left, so duplicate entries for one index are all
            // removed.
            while (configuration != null)
            {
                liveViewUserSettings.MonitorConfigurations.Remove(configuration);
                configuration = GetByScreen(screen);
            }
        }

        private MonitorConfiguration GetByScreen(Screen screen)
        {
            return liveViewUserSettings.MonitorConfigurations.FirstOrDefault(c => c.ScreenIndex == screen.Index);
        }
    }
}

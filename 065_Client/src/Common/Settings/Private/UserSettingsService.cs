using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Saves the user's settings groups when a multiple-server log-on ends and when the client stops.
    /// </summary>
    [SingleInstance]
    internal class UserSettingsService : IUserSettingsService
    {
        private readonly ISettingsService settingsService;
        private bool isStarted;

        public UserSettingsService(ISettingsService settingsService)
        {
            this.settingsService = settingsService;
        }

        public void Start()
        {
            isStarted = true;
        }

        public void Stop()
        {
            if (!isStarted)
            {
                return;
            }

            isStarted = false;
            SaveUserSettings();
        }

        public void OnAddingMultipleServers(IEnumerable<string> userNames)
        {
            Log.Info("Logging on to several servers, {0} distinct user name(s)", userNames.Distinct().Count());
        }

        public void OnAddingMultipleServersFinished()
        {
            SaveUserSettings();
        }

        private void SaveUserSettings()
        {
            settingsService.Save(settings => settings.Key == SettingsKey.User);
        }
    }
}

/*
 * Loads or creates, and later saves, the per-user settings for one server connection. Both public
 * methods queue their work onto the UI thread at background priority through the dispatcher
 * service and return that task. Loading gets two file paths from the locations service, keyed by
 * the user SID joined with the server id. It then fills two stores: the injected application user
 * settings and the static core user settings. Saving calls SaveAndRemove on the same two stores,
 * passing only the server id.
 */
using System;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace Client.Application.LogOn.Private
{
    public class UserSettings : IUserSettings
    {
        private readonly ILocations locations;
        private readonly IApplicationUserSettings applicationUserSettings;
        private readonly Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService;

        public UserSettings(ILocations locations, IApplicationUserSettings applicationUserSettings, Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService)
        {
            this.locations = locations;
            this.applicationUserSettings = applicationUserSettings;
            this.dispatcherService = dispatcherService;
        }

        public System.Threading.Tasks.Task LoadOrCreateAsync(ServerId serverId, string userSid)
        {
            return dispatcherService.DispatchOnUIThreadAsync(() => LoadOrCreateInternal(serverId, userSid), DispatcherPriority.Background);
        }

        public System.Threading.Tasks.Task SaveAsync(ServerId serverId)
        {
            return dispatcherService.DispatchOnUIThreadAsync(() => SaveInternal(serverId), DispatcherPriority.Background);
        }

        private void LoadOrCreateInternal(ServerId serverId, string userSid)
        {
            Log.Info("Load user settings for - {0}", userSid + serverId);
            // The key is plain string concatenation of the SID and the server id's string form, so
            // the same pair always maps to the same paths.
            var userSettingsFilePath = locations.GetUserAppSettingsFilePathCurrentVersion(userSid + serverId);
            Log.Info("UserSettings file path - {0}", userSettingsFilePath);
            var coreUserSettingsFilePath = locations.GetCoreUserAppSettingsFilePathCurrentVersion(userSid + serverId);
            Log.Info("CoreUserSettings file path - {0}", coreUserSettingsFilePath);
            // Only UnauthorizedAccessException is caught here; it is logged and the load ends
            // without error. If the first store throws it, the core store is never loaded. Other
            // exceptions are not caught here.
            try
            {
                applicationUserSettings.LoadOrCreate(serverId, userSettingsFilePath);
                Configuration.Application.Settings.UserSettings.LoadOrCreate(coreUserSettingsFilePath, serverId);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error("User settings could not be initialized. {0}", e);
            }
        }

        private void SaveInternal(ServerId serverId)
        {
            applicationUserSettings.SaveAndRemove(serverId);
            Configuration.Application.Settings.UserSettings.SaveAndRemove(serverId);
        }
    }
}

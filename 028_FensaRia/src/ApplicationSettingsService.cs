/*
 * Connects Settings.Default to the services that keep server lists, last-used servers and pinned
 * certificates in memory. UpgradeAndLoadDefault migrates the stored settings and then fills those
 * services from them. Save serializes their current state back into Settings.Default before
 * persisting. A handler records each non-empty newly selected server.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client;
using Client.Application.LogOn;
using Client.Application.Settings.CertificatePinning;
using Client.Common.Settings;
using Client.Configuration.Application.ServerLists;
using Client.Properties;

namespace FensaRia
{
    public class ApplicationSettingsService : IApplicationSettingsService
    {
        private readonly ISettingsService settingsService;
        private readonly IServerListService serverListService;
        private readonly ILastUsedServersService lastUsedServersService;
        private readonly ICertificatePinningStartupService certificatePinningStartupService;

        /// <summary>
        /// serverSelectionService is used only for this subscription and is not kept; because the
        /// handler is static, the subscription holds no reference to this instance.
        /// </summary>
        public ApplicationSettingsService(
            ISettingsService settingsService,
            IServerListService serverListService,
            ILastUsedServersService lastUsedServersService,
            IServerSelectionService serverSelectionService,
            ICertificatePinningStartupService certificatePinningStartupService)
        {
            this.settingsService = settingsService;
            this.serverListService = serverListService;
            this.lastUsedServersService = lastUsedServersService;
            this.certificatePinningStartupService = certificatePinningStartupService;

            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
        }

        public void LoadOrCreate()
        {
            settingsService.Load();
        }

        public void Save()
        {
            Log.Info("Save application settings");
            // Each in-memory service is serialized into Settings.Default first, so the two Save
            // calls that follow persist current values rather than those loaded at startup.
            Settings.Default.ServerLists = serverListService.GetSerializableServerLists();
            Settings.Default.LastLogin_LastUsedServers = lastUsedServersService.GetSerializableLastUsedServers();
            Settings.Default.PinnedCertificates = certificatePinningStartupService.GetSerializablePinnedCertificates();
            settingsService.Save();
            Settings.Default.Save();
        }

        public void UpgradeAndLoadDefault()
        {
            Common.UpgradeData.Upgrade();
            serverListService.LoadFromSettings();
            lastUsedServersService.LoadFromSettings();
            certificatePinningStartupService.LoadFromSettings();
        }

        private static void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // An empty id is ignored, so LastSelectedServer keeps the previous non-empty server.
            if (e.NewServerId != ServerId.Empty)
            {
                Settings.Default.LastSelectedServer = e.NewServerId;
            }
        }
    }
}

/*
 * Moves the client's application settings between storage and the services that use them.
 * UpgradeAndLoadDefault upgrades stored data and loads server lists, last used servers and pinned
 * certificates into their services. LoadOrCreate loads the general settings. Save writes the three
 * services' current state back into the default settings and then persists both stores.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client;
using Client.Application.LogOn;
using Client.Application.Settings.CertificatePinning;
using Client.Common.Settings;
using Client.Configuration.Application.ServerLists;
using ClientApp = Client.Properties.Settings;

namespace AcsClient;

[SingleInstance]
internal class ApplicationSettingsService : IApplicationSettingsService {
	private readonly IServerListService serverListService;
	private readonly ISettingsService settingsService;
	private readonly ILastUsedServersService lastUsedServersService;
	private readonly ICertificatePinningStartupService certificatePinningStartupService;

	public ApplicationSettingsService(
		IServerListService serverListService,
		ISettingsService settingsService,
		ILastUsedServersService lastUsedServersService,
		ICertificatePinningStartupService certificatePinningStartupService) {
		this.serverListService = serverListService;
		this.settingsService = settingsService;
		this.lastUsedServersService = lastUsedServersService;
		this.certificatePinningStartupService = certificatePinningStartupService;
	}

	public void LoadOrCreate() {
		settingsService.Load();
	}

	public void Save() {
		Log.Info("Save application settings");
		// The three serializable snapshots are written into ClientApp.Default before either save,
		// so ClientApp.Default.Save persists current values. settingsService is saved first.
		ClientApp.Default.ServerLists = serverListService.GetSerializableServerLists();
		ClientApp.Default.LastLogin_LastUsedServers = lastUsedServersService.GetSerializableLastUsedServers();
		ClientApp.Default.PinnedCertificates = certificatePinningStartupService.GetSerializablePinnedCertificates();
		settingsService.Save();
		ClientApp.Default.Save();
	}

	public void UpgradeAndLoadDefault() {
		// Upgrade runs before the three services read the settings, so they load upgraded data.
		Common.UpgradeData.Upgrade();

		serverListService.LoadFromSettings();
		lastUsedServersService.LoadFromSettings();
		certificatePinningStartupService.LoadFromSettings();
	}
}

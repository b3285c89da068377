/*
 * Keeps Settings.Default, the settings service and the server-list services in step.
 * UpgradeAndLoadDefault migrates old settings and fills the server lists and last-used servers
 * from Settings.Default. LoadOrCreate loads the settings service, and Save serializes both lists
 * back and saves both stores. A handler subscribed in the constructor records each non-empty newly
 * selected server.
 */
namespace FensaRia
{
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Logging;
	using Client;
	using Client.Application.LogOn;
	using Client.Common.Settings;
	using Client.Configuration.Application.ServerLists;
	using Client.Properties;
	using FensaRia.Common;
	using Telvonex.Core.Logging.Private;

	public class ApplicationSettingsService : IApplicationSettingsService
	{
		private readonly ISettingsService settingsService;
		private readonly IServerListService serverListService;
		private readonly ILastUsedServersService lastUsedServersService;
		private readonly IServerSelectionService serverSelectionService;

		public ApplicationSettingsService(
			ISettingsService settingsService,
			IServerListService serverListService,
			ILastUsedServersService lastUsedServersService,
			IServerSelectionService serverSelectionService)
		{
			this.settingsService = settingsService;
			this.serverListService = serverListService;
			this.lastUsedServersService = lastUsedServersService;
			this.serverSelectionService = serverSelectionService;

			this.serverSelectionService.SelectedServerChanged += this.HandleSelectedServerChanged;
		}

		public void LoadOrCreate()
		{
			this.settingsService.Load();
		}

		public void Save()
		{
			Log.Info("Save application settings");
			// The lists are copied into Settings.Default before its Save below; otherwise changes
			// made since loading would not be written.
			Settings.Default.ServerLists = this.serverListService.GetSerializableServerLists();
			Settings.Default.LastLogin_LastUsedServers = this.lastUsedServersService.GetSerializableLastUsedServers();
			this.settingsService.Save();
			Settings.Default.Save();
		}

		public void UpgradeAndLoadDefault()
		{
			UpgradeData.Upgrade();
			this.serverListService.LoadFromSettings();
			this.lastUsedServersService.LoadFromSettings();
		}

		private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
		{
			// An empty id is skipped. If the selection goes from server A to none,
			// LastSelectedServer stays A.
			if (e.NewServerId != ServerId.Empty)
			{
				Settings.Default.LastSelectedServer = e.NewServerId;
			}
		}
	}
}

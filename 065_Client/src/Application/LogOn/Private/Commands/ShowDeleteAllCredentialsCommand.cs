/*
 * Asks the user in a Yes/No message box whether to delete every saved credential. The box is
 * recorded under the remove-all-credentials telemetry entry. A Yes answer clears the credentials
 * from both the server list and the last-used servers list and then saves the application
 * settings. Any other result leaves everything unchanged.
 */
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.LogOn.Commands;
using Client.Common.Telemetering;
using Client.Configuration.Application.ServerLists;
using Client.Properties;

namespace Client.Application.LogOn.Private.Commands
{
	internal class ShowDeleteAllCredentialsCommand : CommandBase, IShowDeleteAllCredentialsCommand
	{
		private readonly ILastUsedServersService lastUsedServersService;
		private readonly IServerListService serverListService;
		private readonly IViewService viewService;

		private readonly IViewModelBase owner;
		private readonly IApplicationSettingsService applicationSettingsService;

		public ShowDeleteAllCredentialsCommand(IViewService viewService,
			IServerListService serverListService,
			ILastUsedServersService lastUsedServersService,
			IViewModelBase owner,
			IApplicationSettingsService applicationSettingsService)
		{
			Parameter.RequiresNotNull(owner);

			this.viewService = viewService;
			this.serverListService = serverListService;
			this.lastUsedServersService = lastUsedServersService;
			this.owner = owner;
			this.applicationSettingsService = applicationSettingsService;
		}

		public override void Execute(object parameter)
		{
			Log.Info("ControlEvent - Ask Delete All Credentials Command");

			var messageBoxResult = viewService.ShowMessageBoxWithTelemetry(owner,
				Resources.ShowDeleteAllCredentialsCommand_Message,
				Resources.ShowDeleteAllCredentialsCommand_Caption,
				MessageBoxButton.YesNo,
				MessageBoxImage.Information,
				UserInteractionTelemetryResources.RemoveAllCredentials);

			if (messageBoxResult == MessageBoxResult.Yes)
			{
				Log.Info("ControlEvent - Deleting all credentials");

				// Both lists are cleared, because clearing only one would leave credentials behind
				// in the other.
				serverListService.ClearAllCredentials();
				lastUsedServersService.ClearAllCredentials();

				// Save runs only after both clears, so the settings are written once and with both
				// lists already emptied.
				applicationSettingsService.Save();
			}
		}
	}
}

/*
 * Status bar view model used only in legacy mode. It exposes a connection status text, a warning
 * flag raised when any known server reports a UTC time mismatch, and a command that opens the
 * server status dialog. Both values are recomputed from the services on every read. While loaded,
 * any server status change or removal re-announces all properties so bindings fetch fresh values.
 * Subscriptions exist only between OnLoaded and OnUnloaded, so the two must be called in pairs.
 */
namespace Client.Application.StatusBar.Private.Legacy.Acs
{
	using System;
	using System.Linq;
	using System.Windows.Input;
	using Application;
	using Telvonex.UI.Mvvm;
	using CA.Core.FeatureToggling;
	using Telvonex.ClientCommunication.Servers;
	using Client.Application.ApplicationWindow;
	using LogOn;
	using LogOn.Commands;
	using LogOn.Services;

	[OnlyLegacyMode]
	internal class ConnectionStatusViewModel : ViewModelBase, IConnectionStatusViewModel
	{
		private readonly IConnectionDescriptionService connectionDescriptionService;
		private readonly IServerInformationService serverInformationService;
		private readonly IServerStatusService serverStatusService;

		private readonly ICommand showStatusCommand;

		public ConnectionStatusViewModel(
			IConnectionDescriptionService connectionDescriptionService,
			IServerInformationService serverInformationService,
			IServerStatusService serverStatusService,
			Func<IViewModelBase, IShowServerStatusDialogCommand> showStatusDialogCommandProvider)
		{
			this.connectionDescriptionService = connectionDescriptionService;
			this.serverInformationService = serverInformationService;
			this.serverStatusService = serverStatusService;
			// The dialog command receives this view model as its owner before the constructor has
			// finished.
			this.showStatusCommand = showStatusDialogCommandProvider(this);
		}

		public ICommand ShowStatusCommand
		{
			get { return this.showStatusCommand; }
		}

		public string ConnectionStatusText
		{
			get { return this.connectionDescriptionService.GetConnectionStatusDescription(); }
		}

		public Boolean ShowServerTimeDifferenceWarning
		{
			// Any returns false when no server information exists, so with no servers the warning
			// stays off.
			get { return this.serverInformationService.GetAllServerInformation().Any(s => s.IsServerUtcTimeMismatch); }
		}

		public override void OnLoaded()
		{
			this.serverStatusService.ServerStatusChanged += this.OnServerStatusChanged;
			// Removal uses the same handler, since dropping a server can change both the text and
			// the mismatch result.
			this.serverStatusService.ServerStatusRemoved += this.OnServerStatusChanged;
		}

		public override void OnUnloaded()
		{
			// Detaching here stops updates after unload and lets the service stop referencing this
			// view model.
			this.serverStatusService.ServerStatusChanged -= this.OnServerStatusChanged;
			this.serverStatusService.ServerStatusRemoved -= this.OnServerStatusChanged;
		}

		private void OnServerStatusChanged(Object sender, EventArgs e)
		{
			this.NotifyAllPropertiesChanged();
		}
	}
}

/*
 * Status bar view model used only in system server mode. The status text comes from the connection
 * description service on every read. The status command goes to the connection status
 * configuration page instead of opening a dialog. While loaded, each ConnectionStatusChanged event
 * re-announces all properties. OnLoaded and OnUnloaded must come in pairs: two loads without an
 * unload in between would subscribe the handler twice, and every event would then refresh twice.
 */
namespace Client.Application.StatusBar.Private.SystemServer.Acs
{
	using System;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;
	using CA.Core.FeatureToggling;
    using Client.Configuration;
    using Client.Configuration.Tab;
    using Telvonex.Core.Logging;

	[OnlySystemServerMode]
	internal class ConnectionStatusViewModel : ViewModelBase, IConnectionStatusViewModel
	{
		private readonly IConnectionDescriptionService connectionDescriptionService;
		private readonly RelayCommand showStatusCommand;
        private readonly IConfigurationPageService configurationPageService;

        public ConnectionStatusViewModel(
		    IConnectionDescriptionService connectionDescriptionService,
            IConfigurationPageService configurationPageService)
		{
			this.connectionDescriptionService = connectionDescriptionService;
            this.configurationPageService = configurationPageService;
			this.showStatusCommand = new RelayCommand(this.OpenServerManagement);
		}

		public ICommand ShowStatusCommand
		{
			get { return this.showStatusCommand; }
		}

		public string ConnectionStatusText
		{
			get { return this.connectionDescriptionService.GetConnectionStatusDescription(); }
		}


		public override void OnLoaded()
		{
			this.connectionDescriptionService.ConnectionStatusChanged += this.HandleConnectionStatusChanged;
		}

		public override void OnUnloaded()
		{
			this.connectionDescriptionService.ConnectionStatusChanged -= this.HandleConnectionStatusChanged;
		}
        
		private void HandleConnectionStatusChanged(object sender, EventArgs e)
		{
			this.NotifyAllPropertiesChanged();
		}
        
		/// <summary>
		/// Logs the navigation, then opens the configuration page for the ConnectionStatus item.
		/// </summary>
		private void OpenServerManagement()
		{
			Log.Info("ControlEvent - navigate to server management");
            configurationPageService.GoToConfigurationPage(ConfigureItemId.ConnectionStatus);
		}
	}
}

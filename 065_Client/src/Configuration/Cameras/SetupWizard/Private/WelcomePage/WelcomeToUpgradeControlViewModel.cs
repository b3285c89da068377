namespace Client.Configuration.Cameras.SetupWizard.Private.WelcomePage
{
	using System.Threading.Tasks;
	using System.Windows.Input;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Client.Application.ApplicationWindow;
	using Client.Common.LicenseHandling;
	using Client.Common.UI.Wizard;
	using Client.Configuration.GeneralTab.LicenseHandling;

	/// <summary>
	/// The view model hosting the content in the Upgrade Welcome control
	/// </summary>
	internal class WelcomeToUpgradeControlViewModel : WizardPageViewModelBase<SetupWizardState>
	{
		private readonly ILicenseHandler licenseHandler;
		private readonly IAcsMainWindowViewModel acsMainWindowViewModel;
		private readonly ILicenseSubscriptionService licenseSubscriptionService;

		private readonly ICommand registerSystemCommand;
		private ServerId serverId;

		/// <summary>
		/// Initializes a new instance of the <see cref="WelcomeToUpgradeControlViewModel"/> class
		/// </summary>
		public WelcomeToUpgradeControlViewModel(
			ILicenseHandler licenseHandler, 
			IAcsMainWindowViewModel acsMainWindowViewModel,
			ILicenseSubscriptionService licenseSubscriptionService)
		{
			this.licenseHandler = licenseHandler;
			this.acsMainWindowViewModel = acsMainWindowViewModel;
			// The subscription service is stored here but is not used by this page's commands.
			this.licenseSubscriptionService = licenseSubscriptionService;

			// The async relay command awaits the dialog call before the command finishes.
			this.registerSystemCommand = new RelayCommandAsync(this.OpenLicenseDialogAsync);
		}

		/// <summary>
		/// Gets the display title of the wizard page
		/// </summary>
		public override string Title => Properties.Resources.WelcomeControlViewModel_Title;

		/// <summary>
		/// Gets the RegisterSystemCommand. With this command you can open the LicenseHandler
		/// </summary>
		public ICommand RegisterSystemCommand => this.registerSystemCommand;

		/// <summary>
		/// Gets or sets the dialog opener used when opening the Licence dialog
		/// </summary>
		public IDialogViewModelBase WindowOpener { get; set; }

		#region IWizardContent

		/// <inheritdoc />
		public override Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
		{
			Log.Info("ControlEvent - Opening Upgrade Welcome page. From direction: {0}", direction);
			// The server id is captured only on arrival at the page; before the first visit it
			// holds its default value.
			this.serverId = wizardState.ServerId;
			return TaskEx2.FromIsCompleted();
		}

		/// <inheritdoc />
		public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
		{
			Log.Info("ControlEvent - Leaving Welcome upgrade page. In direction: {0}", direction);
		}
		#endregion

		private async Task OpenLicenseDialogAsync()
		{
			Log.Info("ControlEvent - User selected to manage licenses.");

			if (this.WindowOpener != null)
			{
				// A caller-supplied opener takes precedence, so the dialog can be parented to a
				// hosting dialog instead of the main window.
				await this.licenseHandler.DisplayLicenseDialogAsync(this.WindowOpener, this.serverId);
			}
			else
			{
				// Without an opener the main window hosts the dialog.
				await this.licenseHandler.DisplayLicenseDialogAsync(this.acsMainWindowViewModel, this.serverId);
			}
		}
	}
}

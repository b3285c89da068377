namespace Client.Configuration.Cameras.SetupWizard.Private.WelcomePage
{
	using System.Diagnostics;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Client.Common.UI.Wizard;

	/// <summary>
	/// The view model hosting the content in the Welcome control
	/// </summary>
	internal class WelcomeControlViewModel : WizardPageViewModelBase<SetupWizardState>
	{
		private static readonly string HowToBuyLink = "http://www.vendor.example/products/license";

		private readonly ICommand howToBuyCommand;

		/// <summary>
		/// Initializes a new instance of the <see cref="WelcomeControlViewModel"/> class
		/// </summary>
		public WelcomeControlViewModel()
		{
			// The command has no can-execute condition, so the link can always be clicked.
			this.howToBuyCommand = new RelayCommand(this.HowToBuy);
		}

		/// <summary>
		/// Gets the display title of the wizard page
		/// </summary>
		public override string Title
		{
			get { return Properties.Resources.WelcomeControlViewModel_Title; }
		}

		/// <summary>
		/// Gets the command used to open a link to a webpage about how to buy.
		/// </summary>
		public ICommand HowToBuyCommand => this.howToBuyCommand;

		#region IWizardContent

		/// <inheritdoc />
		public override Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
		{
			// Nothing is read from the wizard state; the page only logs and completes at once.
			Log.Info("ControlEvent - Opening Welcome page. From direction: {0}", direction);
			return TaskEx2.FromIsCompleted();
		}

		/// <inheritdoc />
		public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
		{
			Log.Info("ControlEvent - Leaving Welcome page. In direction: {0}", direction);
		}
		#endregion

		private void HowToBuy()
		{
			Log.Info("ControlEvent - How to buy link clicked.");
			// The link is handed to the shell, so it opens in whatever program the system
			// associates with the link; nothing is awaited and no result is checked.
			Process.Start(new ProcessStartInfo(HowToBuyLink));
		}
	}
}

/*
 * Builds the CA generation wizard dialog. The three page view models go, in order, to a wizard
 * provider together with the shared state and two callbacks. Finishing the wizard closes the
 * dialog with a true result, and cancelling it closes the dialog with a false result. Callers read
 * the collected answers through WizardState.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.OtherSettings;
using Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Subject;
using Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Summary;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard
{
	internal class GenerateCaWizardDialogViewModel : DialogViewModelBase, IGenerateCaWizardDialogViewModel
	{
		private readonly IWizardControlViewModel<GenerateCaWizardState> wizardControlViewModel;

		public GenerateCaWizardDialogViewModel(IWizardControlViewModelProvider<GenerateCaWizardState> wizardProvider,
			ISubjectControlViewModel subjectControlViewModel,
			IOtherSettingsControlViewModel otherSettingsControlViewModel,
			ISummaryControlViewModel summaryControlViewModel,
			GenerateCaWizardState wizardState)
		{
			// Array order sets the page order: subject first, then other settings, then summary.
			var wizardPages = new IWizardPage<GenerateCaWizardState>[]
			{
				subjectControlViewModel,
				otherSettingsControlViewModel,
				summaryControlViewModel
			};
			Title = wizardState.Title;
			wizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);
		}

		public string Title { get; set; }

		public IWizardControlViewModel<GenerateCaWizardState> WizardControlViewModel
		{
			get { return wizardControlViewModel; }
		}

		public GenerateCaWizardState WizardState
		{
			// This is read from the wizard control rather than from the constructor argument, so
			// it returns whatever state object the provider holds.
			get { return wizardControlViewModel.WizardState; }
		}

		private void CancelWizard()
		{
			DialogResultCommand.Execute(false);
		}

		private void CompleteWizard()
		{
			DialogResultCommand.Execute(true);
		}
	}
}

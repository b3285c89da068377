/*
 * Drives the wizard page where the CA's encryption method is chosen. On entry it reads which NIST
 * curves are supported and builds availability texts. It then either restores the saved choice or
 * picks a default. On leaving it writes the choice back to the shared state, and navigation in
 * both directions is always allowed.
 */
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.OtherSettings
{
	public class OtherSettingsControlViewModel : WizardPageViewModelBase<GenerateCaWizardState>, IOtherSettingsControlViewModel
	{
		public override string Title { get { return PageTitle; } }

		public override bool CanNavigateToPrevious { get { return true; } }

		public override bool CanNavigateToNext { get { return true; } }

		public string PageTitle { get; set; }

		public string Nist384Text { get; set; }

		public string Nist256Text { get; set; }

		public GenerateCaEncryptionMethod GenerateCaEncryptionMethod
		{
			get { return Get<GenerateCaEncryptionMethod>("GenerateCaEncryptionMethod"); }
			set
			{
				Set(value, "GenerateCaEncryptionMethod");
				// Nist384Text, Nist256Text and the support flags raise no change notice of their
				// own. They reach bindings through this call, which is why
				// ApplyWizardDataToPageAsync assigns the method after setting them.
				NotifyAllPropertiesChanged();
			}
		}

		public bool Nist256Support { get; set; }
		public bool Nist384Support { get; set; }

		public override Task ApplyWizardDataToPageAsync(GenerateCaWizardState wizardState, WizardDirection direction)
		{
			Nist256Support = wizardState.SupportNist256;
			Nist384Support = wizardState.SupportNist384;

			Nist384Text = Nist384Support ? Resources.CertificateManagement_Nist384Available : Resources.CertificateManagement_Nist384NotAvailable;
			Nist256Text = Nist256Support ? Resources.CertificateManagement_Nist256Available : Resources.CertificateManagement_Nist256NotAvailable;

			if (direction == WizardDirection.Backwards)
			{
				GenerateCaEncryptionMethod = wizardState.SelectedEncryptionMethod;
			}
			else
			{
				// Forward entry picks the first supported option in this order: NIST P-384, then
				// P-256, else RSA 4096. Example: with P-384 off and P-256 on, the result is
				// ChooseNist256.
				if (Nist384Support)
					GenerateCaEncryptionMethod = GenerateCaEncryptionMethod.ChooseNist384;
				else if (Nist256Support)
					GenerateCaEncryptionMethod = GenerateCaEncryptionMethod.ChooseNist256;
				else
					GenerateCaEncryptionMethod = GenerateCaEncryptionMethod.ChooseRsa4096;
			}

			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(GenerateCaWizardState wizardState, WizardDirection direction)
		{
			wizardState.SelectedEncryptionMethod = GenerateCaEncryptionMethod;
		}

		public override Task<bool> OnNavigatingToNextAsync(GenerateCaWizardState wizardState)
		{
			return Task.FromResult(true);
		}
	}
}

/*
 * Backs the last, read-only page of the CA wizard. Entering the page copies the subject fields
 * from the shared state and turns the chosen encryption method into display text. Leaving the page
 * writes nothing back, so the state keeps what the earlier pages wrote.
 */
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Summary
{
	internal class SummaryControlViewModel : WizardPageViewModelBase<GenerateCaWizardState>, ISummaryControlViewModel
	{
		public SummaryControlViewModel()
		{
			// Makes this page's forward button show the Finish label.
			NextButtonText = WizardNextButtonText.Finish;
		}

		public override string Title { get { return PageTitle; } }

		public override bool CanNavigateToPrevious { get { return true; } }

		/// <summary>
		/// Always true, so Finish stays enabled with no further checks on this page.
		/// </summary>
		public override bool CanNavigateToNext { get { return true; } }

		public string PageTitle { get; set; }

		public string CommonName { get; set; }

		public string Organization { get; set; }

		public string Unit { get; set; }

		public string Country { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string OnlineCertificationStatusProtocol { get; set; }

		public string CertificateRevocationList { get; set; }

		public string EncryptionMethod { get; set; }

		public override Task ApplyWizardDataToPageAsync(GenerateCaWizardState wizardState, WizardDirection direction)
		{
			CommonName = wizardState.CommonName;
			Organization = wizardState.Organization;
			Unit = wizardState.Unit;
			Country = wizardState.Country;
			City = wizardState.City;
			State = wizardState.State;
			OnlineCertificationStatusProtocol = wizardState.OnlineCertificationStatusProtocol;
			CertificateRevocationList = wizardState.CertificateRevocationList;
			// Maps the enum to a resource string. Any value outside the four named cases, such as
			// a cast integer like 7, falls to the RSA 2048 text.
			switch (wizardState.SelectedEncryptionMethod)
			{
				case GenerateCaEncryptionMethod.ChooseNist384:
					EncryptionMethod = Resources.CertificateManagement_Nist384;
					break;
				case GenerateCaEncryptionMethod.ChooseNist256:
					EncryptionMethod = Resources.CertificateManagement_Nist256;
					break;
				case GenerateCaEncryptionMethod.ChooseRsa4096:
					EncryptionMethod = Resources.CertificateManagement_RSA4096;
					break;
				case GenerateCaEncryptionMethod.ChooseRsa2048:
				default:
					EncryptionMethod = Resources.CertificateManagement_RSA2048;
					break;
			}

			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(GenerateCaWizardState wizardState, WizardDirection direction)
		{
		}
	}
}

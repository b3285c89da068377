/*
 * Backs the subject page of the CA wizard, where names, location and revocation endpoints are
 * entered. Entering the page copies the eight fields from the shared state, and leaving it copies
 * them back. Ocsp and Crl map to the state's longer property names. Validators are registered
 * once, at construction.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Common.UI.ValidationRules;
using Client.Common.UI.Wizard;
using Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard;
using Client.Properties;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Subject
{
	internal class SubjectControlViewModel : WizardPageViewModelBase<GenerateCaWizardState>, ISubjectControlViewModel
	{
		public SubjectControlViewModel()
		{
			ConfigureValidators();
		}

		public override string Title { get { return PageTitle; } }

		public override bool CanNavigateToPrevious { get { return true; } }

		public override bool CanNavigateToNext { get { return true; } }

		public string PageTitle { get; set; }

		public string CommonName { get; set; }

		public string Organization { get; set; }

		public string Unit { get; set; }

		public string Country { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string Ocsp { get; set; }

		public string Crl { get; set; }

		public override Task ApplyWizardDataToPageAsync(GenerateCaWizardState wizardState, WizardDirection direction)
		{
			CommonName = wizardState.CommonName;
			Organization = wizardState.Organization;
			Unit = wizardState.Unit;
			Country = wizardState.Country;
			City = wizardState.City;
			State = wizardState.State;
			Ocsp = wizardState.OnlineCertificationStatusProtocol;
			Crl = wizardState.CertificateRevocationList;
			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(GenerateCaWizardState wizardState, WizardDirection direction)
		{
			wizardState.CommonName = CommonName;
			wizardState.Organization = Organization;
			wizardState.Unit = Unit;
			wizardState.Country = Country;
			wizardState.City = City;
			wizardState.State = State;
			wizardState.OnlineCertificationStatusProtocol = Ocsp;
			wizardState.CertificateRevocationList = Crl;
		}

		public override Task<bool> OnNavigatingToNextAsync(GenerateCaWizardState wizardState)
		{
			// Always allows moving on; the registered validators are not consulted here.
			return Task.FromResult(true);
		}

		private void ConfigureValidators()
		{
			// Common name and organization must be non-empty. Country may be blank, but otherwise
			// it must be two ASCII letters, as checked by CountryCodeValidationRule.
			RegisterValidators(() => CommonName, new NotEmptyOrNullStringValidationRule(Resources.CertificateManagement_EnterCommonName));
			RegisterValidators(() => Organization, new NotEmptyOrNullStringValidationRule(Resources.CertificateManagement_EnterOrganization));
			RegisterValidators(() => Country, new CountryCodeValidationRule(Resources.CertificateManagement_CountryCode));
		}
	}
}

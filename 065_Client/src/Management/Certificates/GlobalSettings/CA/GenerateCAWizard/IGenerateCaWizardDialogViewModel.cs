using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard
{
	//! Dialog to create new Ca Cert
	internal interface IGenerateCaWizardDialogViewModel : IDialogViewModelBase
	{
		/// <summary>
		/// Callers read the collected subject and key choices from here once the dialog returns
		/// true.
		/// </summary>
		GenerateCaWizardState WizardState { get; }
	}
}

/*
 * A dialog view model that exposes the certificate wizard state with a getter only.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    internal interface ICertificateWizardDialogViewModel : IDialogViewModelBase
    {
        WizardState WizardState { get; }
    }
}

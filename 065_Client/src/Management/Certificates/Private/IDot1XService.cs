/*
 * Enables or disables Dot1X from the wizard choices; both calls are asynchronous and take the
 * owning view model.
 */
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using System.Threading.Tasks;

namespace Client.Management.Certificates.Private
{
    internal interface IDot1XService
    {
        Task EnableDot1XAsync(WizardState wizardChoices, ViewModelBase owner);

        Task DisableDot1XAsync(WizardState wizardChoices, ViewModelBase owner);
    }
}

/*
 * Enables or disables Combined from the wizard choices; both calls are asynchronous and take the
 * owning view model.
 */
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using System.Threading.Tasks;

namespace Client.Management.Certificates.Private
{
    internal interface ICombinedService
    {
        Task EnableCombinedAsync(WizardState wizardChoices, ViewModelBase owner);

        Task DisableCombinedAsync(WizardState wizardChoices, ViewModelBase owner);
    }
}

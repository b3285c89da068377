/*
 * Enables or disables Https from the wizard choices; both calls are asynchronous and take the
 * owning view model.
 */
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using System.Threading.Tasks;

namespace Client.Management.Certificates.Private
{
    internal interface IHttpsService
    {
        Task EnableHttpsAsync(WizardState wizardChoices, ViewModelBase owner);

        Task DisableHttpsAsync(WizardState wizardChoices, ViewModelBase owner);
    }
}

/*
 * Builds certificate authority settings for a server from wizard choices and sends settings to
 * that server; both steps are asynchronous.
 */
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
    internal interface ICertificateAuthorityService
    {
        Task<CASettingsSetDto> GenerateCertificateAuthorityAsync(ServerId serverId, WizardState wizardChoices);

        /// <summary>
        /// Accepts the same settings type that GenerateCertificateAuthorityAsync returns, so that
        /// result can be passed here.
        /// </summary>
        Task UpdateCertificateAuthorityOnServerAsync(ServerId serverId, CASettingsSetDto caSettings);
    }
}

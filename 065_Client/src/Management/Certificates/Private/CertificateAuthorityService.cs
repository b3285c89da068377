/*
 * Generates a certificate authority from certificate wizard choices and stores CA settings on a
 * server. The public generate method forwards to a private overload with its arguments swapped,
 * and turns any non-fatal exception into a logged error and a null result. The overload takes the
 * remember flag and validity days from the first wizard CA settings entry, asks the view helper
 * for a new CA certificate using the wizard password, and exports that certificate into a settings
 * DTO. The update method blanks the passphrase when it is not to be remembered, then hands the DTO
 * to the settings facade.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Client.Management.Certificates.GlobalSettings;
using Client.Management.Certificates.Install;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
    internal class CertificateAuthorityService : ICertificateAuthorityService
    {
        private readonly ICertificateViewHelper certificateViewHelper;
        private readonly ICertificateSettingsFacade certificateSettingsFacade;

        public CertificateAuthorityService(ICertificateViewHelper certificateViewHelper,  ICertificateSettingsFacade certificateSettingsFacade)
        {
            this.certificateViewHelper = certificateViewHelper;
            this.certificateSettingsFacade = certificateSettingsFacade;
        }

        public async Task<CASettingsSetDto> GenerateCertificateAuthorityAsync(ServerId serverId, WizardState wizardChoices)
        {
            try
            {
                // The swapped argument order picks the private overload; calling with (serverId,
                // wizardChoices) would recurse into this method.
                return await GenerateCertificateAuthorityAsync(wizardChoices, serverId);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error("Can not update CA settings {0}: ", ex);
                return null;
            }
        }

        public async Task UpdateCertificateAuthorityOnServerAsync(ServerId serverId, CASettingsSetDto caSettings)
        {
            // This mutates the caller's DTO, so the passphrase is also gone from it after the
            // call.
            if (!caSettings.ShouldRememberPassphrase)
            {
                caSettings.Passphrase = string.Empty;
            }
            await certificateSettingsFacade.SetCASettingsAsync(serverId, caSettings);
        }

        private async Task<CASettingsSetDto> GenerateCertificateAuthorityAsync(WizardState wizardChoices, ServerId serverId)
        {
            // First() throws InvalidOperationException when CASettings is empty.
            var shouldRememberPassPhrase = wizardChoices.CASettings.First().ShouldRememberPassphrase;
            var validDays = wizardChoices.CASettings.First().ValidDays;
            var caResult = await certificateViewHelper.TryGenerateCACertificateAsync(serverId, wizardChoices.CAPassword);
            
#pragma warning disable CA5377
            var caSettings = new CASettingsSetDto();
            if (caResult != null)
            {
                var caCertificate = caResult.Item1;
                var caContent = caResult.Item2;

                var cert = new X509Certificate2();

                // Export certificate, using Pfx
                cert.Import(caCertificate.CertificateRawData, string.Empty, X509KeyStorageFlags.Exportable);
                // The PFX holds the private key, which the Exportable import flag allows. It is
                // protected by the certificate's own password, and that password also becomes the
                // DTO passphrase.
                caContent = cert.Export(X509ContentType.Pfx, caCertificate.Password);

                // This export keeps only the public certificate, without the private key.
                var publicCertificate = cert.Export(X509ContentType.Cert);

                caSettings.CACertificate = caContent;
                caSettings.CACertificatePublic = publicCertificate;
                caSettings.CACertificateDisplayName = caCertificate.IssuedTo;
                caSettings.Passphrase = caCertificate.Password;
                caSettings.ShouldRememberPassphrase = shouldRememberPassPhrase;
                caSettings.ValidDays = validDays;

                return caSettings;
            }
#pragma warning restore CA5377

            return null;
        }
    }
}

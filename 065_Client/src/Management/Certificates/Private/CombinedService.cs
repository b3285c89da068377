/*
 * Enables or disables the combined certificate setup on devices, using the choices and server
 * settings held in a WizardState. Enabling dispatches on the wizard type: an existing CA on the
 * server, a newly generated CA, an uploaded CA certificate, or uploaded device certificates. The
 * three CA-based paths keep only devices whose server reported a Dot1X CA certificate, may first
 * upload CA settings to those servers, and then start one remote job for all kept devices with a
 * passphrase. Disabling and the uploaded-certificate path start their job for the devices or
 * certificates as given, without that server check.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Install;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificates;

#endregion

namespace Client.Management.Certificates.Private
{
    internal class CombinedService : ICombinedService
    {
        #region Fields

        private readonly ICertificateAuthorityService certificateAuthorityService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;

        #endregion

        #region Constructors and Destructors

        public CombinedService(
            ICertificateAuthorityService certificateAuthorityService,
            ICertificateManagementRemoteService certificateManagementRemoteService
        )
        {
            this.certificateAuthorityService = certificateAuthorityService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
        }
        #endregion

        #region Public Methods and Operators

        public async Task EnableCombinedAsync(WizardState wizardChoices, ViewModelBase owner)
        {
            switch (wizardChoices.CertificateWizardType)
            {
                case CertificateWizardType.CAInAdm:
                    await this.EnableCombinedUsingExistingCAAsync(wizardChoices, owner);
                    break;
                case CertificateWizardType.GeneratedCA:
                    await EnableCombinedUsingGeneratedCAAsync(wizardChoices, owner);
                    break;
                case CertificateWizardType.ExternalCA:
                    await EnableCombinedUsingUploadedCAAsync(wizardChoices, owner);
                    break;
                case CertificateWizardType.ExternalCertificate:
                    await EnableCombinedUsingUploadedCertificateAsync(wizardChoices, owner);
                    break;
                default:
                    // Any other wizard type throws the exception built by Asserter.FailException,
                    // with the type in its message.
                    throw Asserter.FailException("Invalid certificate type: {0}", wizardChoices.CertificateWizardType);
            }
        }

        public async Task DisableCombinedAsync(WizardState wizardChoices, ViewModelBase owner)
        {
            // All ValidDevices are passed; no server is filtered out here.
            await this.certificateManagementRemoteService.StartDisableCombinedJobAsync(owner, wizardChoices.ValidDevices);
        }

        /// <summary>
        /// Uses the CA already stored on the servers, so nothing is uploaded. Only the device
        /// filter and the job start happen, with the CAPassword held in the wizard state.
        /// </summary>
        private async Task EnableCombinedUsingExistingCAAsync(WizardState wizardChoices, IViewModelBase owner)
        {
            IEnumerable<Telvonex.ClientCommunication.Servers.ServerId> serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
            var validDevices = new List<DeviceViewModel>();

            foreach (Telvonex.ClientCommunication.Servers.ServerId serverId in serverIds)
            {
                // A server without a Dot1X CA certificate is dropped together with all its
                // devices; if every server is dropped, the job is still started, with an empty
                // list.
                if (CheckIfAuthenticationCAIsSet(wizardChoices, serverId))
                {
                    validDevices.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
                }
            }

            await this.certificateManagementRemoteService.StartEnableCombinedJobUsingCACertAsync(owner, validDevices, wizardChoices.CAPassword);
        }

        private async Task EnableCombinedUsingGeneratedCAAsync
        (
            WizardState wizardChoices,
            IViewModelBase owner
        )
        {
            IEnumerable<Telvonex.ClientCommunication.Servers.ServerId> serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
            // Starts empty and is overwritten for each server whose generation returned settings,
            // so the job receives the passphrase of the last such server. For example, if servers
            // A and B both generate, B's passphrase is passed; if no generation succeeds, the
            // empty string is passed.
            var passPhrase = string.Empty;

            var validDevices = new List<DeviceViewModel>();

            foreach (Telvonex.ClientCommunication.Servers.ServerId serverId in serverIds)
            {
                if (CheckIfAuthenticationCAIsSet(wizardChoices, serverId))
                {
                    CASettingsSetDto settings = await this.certificateAuthorityService.GenerateCertificateAuthorityAsync(serverId, wizardChoices);
                    // A null result skips the upload, but the server's devices are still added
                    // below.
                    if (settings != null)
                    {
                        passPhrase = settings.Passphrase;
                        await this.certificateAuthorityService.UpdateCertificateAuthorityOnServerAsync(serverId, settings);
                    }

                    validDevices.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
                }
            }

            await this.certificateManagementRemoteService.StartEnableCombinedJobUsingCACertAsync(owner, validDevices, passPhrase);
        }

        private async Task EnableCombinedUsingUploadedCAAsync
        (
            WizardState wizardChoices,
            IViewModelBase owner
        )
        {
            IEnumerable<Telvonex.ClientCommunication.Servers.ServerId> serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();

            // Only the first loaded certificate is used as the CA; First throws
            // InvalidOperationException when none was loaded.
            PreInstallCertificateViewModel loadedCA = wizardChoices.LoadedCertificates.First();
            // Converted once and uploaded unchanged to every qualifying server.
            CASettingsSetDto loadedCASettings = ConvertCA(loadedCA, wizardChoices);
            var validDevices = new List<DeviceViewModel>();

            foreach (Telvonex.ClientCommunication.Servers.ServerId serverId in serverIds)
            {
                if (CheckIfAuthenticationCAIsSet(wizardChoices, serverId))
                {
                    await this.certificateAuthorityService.UpdateCertificateAuthorityOnServerAsync(serverId, loadedCASettings);
                    validDevices.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
                }
            }

            // The job gets the password of the loaded CA file, not CAPassword.
            await this.certificateManagementRemoteService.StartEnableCombinedJobUsingCACertAsync(owner, validDevices, loadedCA.Password);
        }

        private async Task EnableCombinedUsingUploadedCertificateAsync
        (
            WizardState wizardChoices,
            IViewModelBase owner
        )
        {
            // Passes every loaded certificate as a new list, with no server filtering and no CA
            // upload.
            await this.certificateManagementRemoteService.StartEnableCombinedJobUsingCombinedCertAsync(owner,
                wizardChoices.LoadedCertificates.ToList());
        }

        /// <summary>
        /// Builds the CA settings to upload from a loaded certificate file. It re-exports the file
        /// as a PFX protected with the file's password plus a public-only certificate, and copies
        /// the remember-passphrase flag and validity days from the first CASettings entry; First
        /// throws InvalidOperationException if CASettings is empty.
        /// </summary>
        private static CASettingsSetDto ConvertCA(PreInstallCertificateViewModel caCertificate, WizardState wizardChoices)
        {
            var cert = new X509Certificate2();
            // The data is imported with an empty password, and Exportable lets the private key be
            // exported again as a PFX on the next line.
            cert.Import(caCertificate.CertificateRawData, string.Empty, X509KeyStorageFlags.Exportable);

            byte[] certRaw = cert.Export(X509ContentType.Pfx, caCertificate.Password);
            byte[] publicCert = cert.Export(X509ContentType.Cert);
            string caDisplayName = caCertificate.IssuedTo;
            string passPhrase = caCertificate.Password;

            var dto = new CASettingsSetDto();
            // The certificate fields and passphrase are set only when Export returned data;
            // ShouldRememberPassphrase and ValidDays are set in either case.
            if (certRaw != null)
            {
                dto.CACertificate = certRaw;
                dto.CACertificatePublic = publicCert;
                dto.CACertificateDisplayName = caDisplayName;
                // The passphrase goes into the settings only when the first CASettings entry asks
                // to remember it; otherwise an empty string is sent, while
                // EnableCombinedUsingUploadedCAAsync still passes the password directly to the
                // job.
                dto.Passphrase = wizardChoices.CASettings.First().ShouldRememberPassphrase ? passPhrase : string.Empty;
            }

            dto.ShouldRememberPassphrase = wizardChoices.CASettings.First().ShouldRememberPassphrase;
            dto.ValidDays = wizardChoices.CASettings.First().ValidDays;

            return dto;
        }

        /// <summary>
        /// Returns true as soon as one Dot1X settings entry for the server has a non-null
        /// CACertificate. A server with no entry, for example one skipped by a cancelled lookup,
        /// gives false.
        /// </summary>
        private static bool CheckIfAuthenticationCAIsSet(WizardState wizardChoices, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            foreach (Dot1XSettingsDto dot in wizardChoices.Dot1XSettings)
            {
                // Server ids are matched by their string form with an invariant-culture comparison
                // rather than by ServerId equality.
                if (string.Equals(dot.ServerId.ToString(), serverId.ToString(), StringComparison.InvariantCulture) && dot.CACertificate != null)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}

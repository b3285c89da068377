/*
 * Turns the certificate wizard's choices into remote jobs that switch HTTPS on or off for the
 * selected devices. EnableHttpsAsync picks a path from the wizard type. The generated and uploaded
 * CA paths first install a CA on each distinct server of the valid devices through the authority
 * service, then start one enable job with a passphrase. The existing-CA and uploaded-certificate
 * paths start the job directly. Unlike Dot1XService, no path filters servers by their settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Install;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
	internal class HttpsService : IHttpsService
	{
		private readonly ICertificateAuthorityService certificateAuthorityService;
		private readonly ICertificateManagementRemoteService certificateManagementRemoteService;

		public HttpsService(ICertificateAuthorityService certificateAuthorityService, ICertificateManagementRemoteService certificateManagementRemoteService)
		{
			this.certificateAuthorityService = certificateAuthorityService;
			this.certificateManagementRemoteService = certificateManagementRemoteService;
		}

		public async Task EnableHttpsAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			// The same four wizard types as the Dot1X flow, each mapped to one private path; any
			// other value throws.
			switch (wizardChoices.CertificateWizardType)
			{
				case CertificateWizardType.CAInAdm:
					await this.EnableHttpsUsingExistingCAAsync(wizardChoices, owner);
					break;
				case CertificateWizardType.GeneratedCA:
					await this.EnableHttpsUsingGeneratedCAAsync(wizardChoices, owner);
					break;
				case CertificateWizardType.ExternalCA:
					await this.EnableHttpsUsingUploadedCAAsync(wizardChoices, owner);
					break;
				case CertificateWizardType.ExternalCertificate:
					await this.EnableHttpsUsingUploadedCertificateAsync(wizardChoices, owner);
					break;
				default:
					throw Asserter.FailException("Invalid certificate type: {0}", wizardChoices.CertificateWizardType);
			}
		}

		public async Task DisableHttpsAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			await this.certificateManagementRemoteService.StartDisableHttpsJobAsync(owner, wizardChoices.ValidDevices);
		}

		private async Task EnableHttpsUsingExistingCAAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			// Every valid device is sent, together with the CA password typed in the wizard.
			await this.certificateManagementRemoteService.StartEnableHttpsJobUsingCAAsync(owner, wizardChoices.ValidDevices, wizardChoices.CAPassword);
		}

		private async Task EnableHttpsUsingGeneratedCAAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			// One entry per distinct server, so a CA is generated once per server rather than once
			// per device.
			var serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
			var passPhrase = string.Empty;
			var validDevices = new List<DeviceViewModel>();
			foreach (var serverId in serverIds)
			{
				var caSetSettingsDto = await this.certificateAuthorityService.GenerateCertificateAuthorityAsync(serverId, wizardChoices);
				// Only servers that got a generated CA contribute devices; if none does, the job
				// starts with an empty list and an empty passphrase.
				if (caSetSettingsDto != null)
				{
					// When several servers are processed, the last one's passphrase is the one
					// passed to the job.
					passPhrase = caSetSettingsDto.Passphrase;
					await this.certificateAuthorityService.UpdateCertificateAuthorityOnServerAsync(serverId, caSetSettingsDto);
					validDevices.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
				}
			}

			await this.certificateManagementRemoteService.StartEnableHttpsJobUsingCAAsync(owner, validDevices, passPhrase);
		}

		private async Task EnableHttpsUsingUploadedCAAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			var serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
			var loadedCA = wizardChoices.LoadedCertificates.First();
			// First throws if no certificate was loaded; the settings are built once and reused
			// for every server.
			var loadedCASettings = ConvertCA(loadedCA, wizardChoices);

			foreach (var serverId in serverIds)
			{
				await this.certificateAuthorityService.UpdateCertificateAuthorityOnServerAsync(serverId, loadedCASettings);
			}

			// All valid devices are sent, with the loaded CA's password rather than the stored
			// passphrase, which may be blank.
			await this.certificateManagementRemoteService.StartEnableHttpsJobUsingCAAsync(owner, wizardChoices.ValidDevices, loadedCA.Password);
		}

		private async Task EnableHttpsUsingUploadedCertificateAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			// Loaded server certificates go straight to the job; no CA is installed.
			await this.certificateManagementRemoteService.StartEnableHttpsJobUsingServerCertAsync(owner, wizardChoices.LoadedCertificates.ToList());
		}

		/// <summary>
		/// Same conversion as in Dot1XService: a PFX export with the user's password, a public-only
		/// export, and the remember and validity options from the first CASettings entry, which
		/// must exist.
		/// </summary>
		private static CASettingsSetDto ConvertCA(PreInstallCertificateViewModel caCertificate, WizardState wizardChoices)
		{
			var certificate = new X509Certificate2();
			certificate.Import(caCertificate.CertificateRawData, string.Empty, X509KeyStorageFlags.Exportable);

			var pfxRaw = certificate.Export(X509ContentType.Pfx, caCertificate.Password);
			var publicRaw = certificate.Export(X509ContentType.Cert);
			var name = caCertificate.IssuedTo;
			var passPhrase = caCertificate.Password;

			var caSettings = new CASettingsSetDto();
			if (pfxRaw != null)
			{
				caSettings.CACertificate = pfxRaw;
				caSettings.CACertificatePublic = publicRaw;
				caSettings.CACertificateDisplayName = name;
				// Left blank unless the user chose to remember the passphrase.
				caSettings.Passphrase = wizardChoices.CASettings.First().ShouldRememberPassphrase ? passPhrase : string.Empty;
			}

			caSettings.ShouldRememberPassphrase = wizardChoices.CASettings.First().ShouldRememberPassphrase;
			caSettings.ValidDays = wizardChoices.CASettings.First().ValidDays;

			return caSettings;
		}
	}
}

/*
 * Turns the choices collected by the certificate wizard into remote jobs that switch Dot1X on or
 * off for the selected devices. EnableDot1XAsync picks one of four paths from the wizard type.
 * Three of them first keep only servers whose Dot1X settings carry a CA certificate, may generate
 * or upload a CA to those servers through the authority service, and then start a single enable
 * job with a passphrase. The uploaded-certificate path hands the loaded client certificates
 * straight to the job, and disabling needs no CA at all.
 */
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
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
	internal class Dot1XService : IDot1XService
	{
		private readonly ICertificateAuthorityService certificateAuthorityService;
		private readonly ICertificateManagementRemoteService certificateManagementRemoteService;

		public Dot1XService(ICertificateAuthorityService certificateAuthorityService, ICertificateManagementRemoteService certificateManagementRemoteService)
		{
			this.certificateAuthorityService = certificateAuthorityService;
			this.certificateManagementRemoteService = certificateManagementRemoteService;
		}

		/// <summary>
		/// Picks the enabling path from CertificateWizardType; each path awaits its remote calls in
		/// order and ends by starting exactly one enable job.
		/// </summary>
		public async Task EnableDot1XAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			switch (wizardChoices.CertificateWizardType)
			{
				case CertificateWizardType.CAInAdm:
					await this.EnableDot1XUsingExistingCAAsync(wizardChoices, owner);
					break;
				case CertificateWizardType.GeneratedCA:
					await this.EnableDot1XUsingGeneratedCAAsync(wizardChoices, owner);
					break;
				case CertificateWizardType.ExternalCA:
					await this.EnableDot1XUsingUploadedCAAsync(wizardChoices, owner);
					break;
				case CertificateWizardType.ExternalCertificate:
					await this.EnableDot1XUsingUploadedCertificateAsync(wizardChoices, owner);
					break;
				default:
					// Any enum value outside the four handled ones ends here, so a new wizard type
					// needs a matching case here.
					throw Asserter.FailException("Invalid certificate type: {0}", wizardChoices.CertificateWizardType);
			}
		}

		public async Task DisableDot1XAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			// Disabling sends every valid device, without the per-server CA check that the enable
			// paths apply.
			await this.certificateManagementRemoteService.StartDisableDot1XJobAsync(owner, wizardChoices.ValidDevices);
		}

		private async Task EnableDot1XUsingExistingCAAsync(WizardState wizardChoices, IViewModelBase owner)
		{
			// Distinct gives one entry per server; devices on servers A, A and B yield A and B, so
			// each server is checked once and its devices are added only once.
			var serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
			var deviceViewModels = new List<DeviceViewModel>();
			foreach (var serverId in serverIds)
			{
				// Servers without a Dot1X setting that holds a CA certificate are dropped together
				// with all of their devices.
				if (CheckIfAuthenticationCAIsSet(wizardChoices, serverId))
				{
					deviceViewModels.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
				}
			}

			// The CA password typed in the wizard is passed as is; if no server qualifies, the job
			// still starts with an empty device list.
			await this.certificateManagementRemoteService.StartEnableDot1XJobUsingCACertAsync(owner, deviceViewModels, wizardChoices.CAPassword);
		}

		private async Task EnableDot1XUsingGeneratedCAAsync(WizardState wizardChoices, IViewModelBase owner)
		{
			var serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
			// Overwritten for each server whose generated CA comes back, so the job below gets the
			// passphrase of the last such server, or an empty string if none.
			var passPhrase = string.Empty;
			var validDevices = new List<DeviceViewModel>();
			foreach (var serverId in serverIds)
			{
				if (CheckIfAuthenticationCAIsSet(wizardChoices, serverId))
				{
					var caSetSettingsDto = await this.certificateAuthorityService.GenerateCertificateAuthorityAsync(serverId, wizardChoices);
					// A null result skips the server update, but that server's devices are still
					// added below.
					if (caSetSettingsDto != null)
					{
						passPhrase = caSetSettingsDto.Passphrase;
						await this.certificateAuthorityService.UpdateCertificateAuthorityOnServerAsync(serverId, caSetSettingsDto);
					}

					validDevices.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
				}
			}

			await this.certificateManagementRemoteService.StartEnableDot1XJobUsingCACertAsync(owner, validDevices, passPhrase);
		}

		private async Task EnableDot1XUsingUploadedCAAsync(WizardState wizardChoices, IViewModelBase owner)
		{
			var serverIds = wizardChoices.ValidDevices.Select(item => item.ServerId).Distinct();
			// First throws InvalidOperationException when no certificate was loaded; the first
			// loaded certificate is taken as the CA.
			var loadedCA = wizardChoices.LoadedCertificates.First();
			// Converted once before the loop, so every qualifying server receives the same CA
			// settings.
			var loadedCASettings = ConvertCA(loadedCA, wizardChoices);

			var validDevices = new List<DeviceViewModel>();
			foreach (var serverId in serverIds)
			{
				if (CheckIfAuthenticationCAIsSet(wizardChoices, serverId))
				{
					await this.certificateAuthorityService.UpdateCertificateAuthorityOnServerAsync(serverId, loadedCASettings);
					validDevices.AddRange(wizardChoices.ValidDevices.Where(device => device.ServerId.Equals(serverId)));
				}
			}

			// The job gets the loaded CA's own password, whether or not the passphrase was kept in
			// the stored settings.
			await this.certificateManagementRemoteService.StartEnableDot1XJobUsingCACertAsync(owner, validDevices, loadedCA.Password);
		}

		private async Task EnableDot1XUsingUploadedCertificateAsync(WizardState wizardChoices, IViewModelBase owner)
		{
			// No server filtering or CA handling here: all loaded certificates are handed to the
			// job as a list.
			await this.certificateManagementRemoteService.StartEnableDot1XJobUsingClientCertAsync(owner, wizardChoices.LoadedCertificates.ToList());
		}

		/// <summary>
		/// Builds the settings for uploading an external CA: a PFX export protected by the user's
		/// password, a public-only export, and the remember and validity options taken from the
		/// first wizard CA setting, so CASettings must not be empty.
		/// </summary>
		private static CASettingsSetDto ConvertCA(PreInstallCertificateViewModel caCertificate, WizardState wizardChoices)
		{
			var certificate = new X509Certificate2();
			// Imported with an empty password and Exportable storage; Exportable is what lets the
			// PFX export below include the private key.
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
				// The passphrase is stored only when the user chose to remember it; otherwise an
				// empty string is sent.
				caSettings.Passphrase = wizardChoices.CASettings.First().ShouldRememberPassphrase ? passPhrase : string.Empty;
			}

			caSettings.ShouldRememberPassphrase = wizardChoices.CASettings.First().ShouldRememberPassphrase;
			caSettings.ValidDays = wizardChoices.CASettings.First().ValidDays;

			return caSettings;
		}

		/// <summary>
		/// Returns true at the first Dot1X setting for the given server that has a CA certificate;
		/// server ids are matched by their string form.
		/// </summary>
		private static bool CheckIfAuthenticationCAIsSet(WizardState wizardChoices, Telvonex.ClientCommunication.Servers.ServerId serverId)
		{
			foreach (var dot1XSetting in wizardChoices.Dot1XSettings)
			{
				if (string.Equals(dot1XSetting.ServerId.ToString(), serverId.ToString(), StringComparison.InvariantCulture) && dot1XSetting.CACertificate != null)
				{
					return true;
				}
			}

			return false;
		}
	}
}

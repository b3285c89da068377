/*
 * Runs the certificate wizard for the selected devices that have certificate support. It first
 * collects CA and Dot1X settings from every server those devices belong to. It then shows the
 * wizard dialog over a WizardState built from the devices, and hands that same state to the HTTPS,
 * Dot1X or combined service that matches the operation chosen in the dialog. The WizardState is
 * the shared object: the settings lookup fills its CASettings and Dot1XSettings, the dialog view
 * model is built from it, and the services read the choices stored in it. Each stage runs only if
 * the previous one succeeded.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Management.Certificates.Commands;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificates;

#endregion

namespace Client.Management.Certificates.Private
{
	internal class CertificateWizardCommand : CertificateCommandBase, ICertificateWizardCommand
	{
		#region Fields

		private readonly IProgressService progressService;
		private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
		private readonly IHttpsService httpsService;
		private readonly IDot1XService dot1XService;
		private readonly ICombinedService combinedService;
		/// <summary>
		/// Factory for the dialog view model; it receives the WizardState, so the dialog works on
		/// the same object that is later passed to the services.
		/// </summary>
		private readonly Func<WizardState, ICertificateWizardDialogViewModel> wizardDialogViewModelProvider;

		#endregion

		#region Constructors and Destructors

		public CertificateWizardCommand
		(
			IViewService viewService,
			IProgressService progressService,
			IGeneralUserSettings generalUserSettings,
			IDevelopmentFeatures developmentFeatures,
			IDeviceFilterService filterService,
			IInvalidDeviceService invalidDeviceService,
			IHttpsService httpsService,
			IDot1XService dot1XService,
			ICombinedService combinedService,
			ICertificateManagementRemoteService certificateManagementRemoteService,
			DeviceSelectionCommandParameters deviceSelectionParameters,
			Func<WizardState, ICertificateWizardDialogViewModel> wizardDialogViewModelProvider
		)
			: base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
		{
			this.progressService = progressService;
			this.certificateManagementRemoteService = certificateManagementRemoteService;
			this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
			this.httpsService = httpsService;
			this.dot1XService = dot1XService;
			this.combinedService = combinedService;
		}

		#endregion

		#region Public Methods and Operators

		public override void Execute(object parameter)
		{
			// The command entry point does not await the work; the returned task is handed to
			// FailOnFaulted instead.
			ExecuteAsync().FailOnFaulted();
		}

		public async Task ExecuteAsync()
		{
			PageTelemetry.CommandExecuted(this);

			// When no selected device qualifies, nothing else happens: no progress dialog and no
			// wizard.
			IReadOnlyList<DeviceViewModel> devicesReadyToEnable = this.GetValidDevicesWithCertificateSupport(false);

			if (devicesReadyToEnable.Any())
			{
				// The state gets its own list built from the qualifying devices via ToList.
				var wizardState = new WizardState(devicesReadyToEnable.ToList());

				// Get CA Settings and Dot1X settings from servers
				if (await this.GetSettingsFromServersAsync(wizardState, devicesReadyToEnable))
				{
					// The wizard is shown only when the settings lookup returned true; a false
					// result, as from a cancelled lookup, ends the command here.
					if (this.ShowCertificateWizard(wizardState))
					{
						await PerformCertificateWizardChoicesAsync(wizardState, this.Owner);
					}
				}
			}
		}

		private bool ShowCertificateWizard(WizardState wizardState)
		{
			ICertificateWizardDialogViewModel dialogViewModel = this.wizardDialogViewModelProvider(wizardState);
			bool? dialogResult = this.ViewService.ShowDialog<CertificateWizardDialog>(this.Owner, dialogViewModel);

			// Only an explicit false result stops the command; a null result from ShowDialog
			// counts the same as true and lets the chosen operation run.
			return dialogResult != false;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Queries each distinct server of the devices once, inside a progress dialog, first for
		/// its CA settings and then for its Dot1X settings, and stores both lists on wizardState.
		/// It returns what ShowProgressAsync yields; the lambda returns false as soon as it sees
		/// cancellation and true after all servers are done.
		/// </summary>
		private async Task<bool> GetSettingsFromServersAsync(WizardState wizardState, IReadOnlyList<DeviceViewModel> devicesReadyToEnable)
		{
			var caSettingList = new List<CASettingsGetDto>();
			var dot1XSettingList = new List<Dot1XSettingsDto>();
			// Distinct keeps one request pair per server; for example, five devices on two servers
			// give two loop iterations.
			List<ServerId> servers = devicesReadyToEnable.Select(x => x.ServerId).Distinct().ToList();

			string title = "Get CA information from server(s)";
			bool canceledProgress = await this.progressService.ShowProgressAsync(this.Owner, async (progress, ct) =>
			{
				progress.Title = title;
				progress.Message = Resources.CameraManagement_HttpsEnable_Warning_Message_Progress;
				progress.AddErrorMessage<Exception>(Resources.CameraManagement_HttpsEnable_Warning_Message_Progress_Failed);

				foreach (ServerId serverId in servers)
				{
					// Cancellation is checked before each of the two requests, and the token is
					// also passed into both requests.
					if (ct.IsCancellationRequested)
					{
						return false;
					}

					CASettingsGetDto caSettings = await this.certificateManagementRemoteService.GetCASettingsAsync(this.Owner, serverId, ct);

					if (ct.IsCancellationRequested)
					{
						return false;
					}

					Dot1XSettingsDto sshSettings = await this.certificateManagementRemoteService.GetDot1XSettingsAsync(this.Owner, serverId, ct);

					// Both results are added together, only after both requests have finished, so
					// the two lists keep the same length and the same order as servers.
					caSettingList.Add(caSettings);
					dot1XSettingList.Add(sshSettings);
				}

				return true;
			});

			// The lists are stored even after a cancel, so the state can hold settings only for
			// the servers handled before it.
			wizardState.CASettings = caSettingList;
			wizardState.Dot1XSettings = dot1XSettingList;
			return canceledProgress;
		}

		/// <summary>
		/// Compares the chosen operation type against six values in turn. The checks are
		/// independent ifs, so at most one service call runs, and none runs for any other value.
		/// </summary>
		private async Task PerformCertificateWizardChoicesAsync(WizardState wizardChoices, ViewModelBase owner)
		{
			if (wizardChoices.CertificateOperationType == CertificateOperationType.EnableHttps)
			{
				await this.httpsService.EnableHttpsAsync(wizardChoices, owner);
			}

			if (wizardChoices.CertificateOperationType == CertificateOperationType.EnableDot1X)
			{
				await this.dot1XService.EnableDot1XAsync(wizardChoices, owner);
			}

			if (wizardChoices.CertificateOperationType == CertificateOperationType.EnableCombined)
			{
				await this.combinedService.EnableCombinedAsync(wizardChoices, owner);
			}

			if (wizardChoices.CertificateOperationType == CertificateOperationType.DisableHttps)
			{
				await this.httpsService.DisableHttpsAsync(wizardChoices, owner);
			}

			if (wizardChoices.CertificateOperationType == CertificateOperationType.DisableDot1X)
			{
				await this.dot1XService.DisableDot1XAsync(wizardChoices, owner);
			}

			if (wizardChoices.CertificateOperationType == CertificateOperationType.DisableCombined)
			{
				await this.combinedService.DisableCombinedAsync(wizardChoices, owner);
			}
		}

		#endregion
	}
}

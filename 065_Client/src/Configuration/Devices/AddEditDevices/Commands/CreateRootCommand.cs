/*
 * Creates the default admin account on a device that is reachable but has an unknown maintenance
 * status. Execute starts the async flow and hands its task to CrashOnFaulted. The flow collects
 * every such device from the cache, fetches the selected device's password policies and shows a
 * credentials dialog. It then confirms the certificate-authority passphrase for each server
 * involved before sending the create request to the selected device or to all of them. Results are
 * matched to freshly fetched device data, and failures are shown through the base class's
 * invalid-results dialog. Each server call runs inside a progress dialog with telemetry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.Net.Vapix.Credentials;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Common.UI.Dialogs.Credentials;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using UserNameViewModel = Client.Management.DevicePassword.Internal.UserNameViewModel;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
	public class CreateRootCommand : CommandBase
	{
		private readonly IDeviceCache deviceCache;
		private readonly IDeviceFacade deviceFacade;
		private readonly IProgressService progressService;
		private readonly IDeviceUserFacade deviceUserFacade;
		private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
		private readonly IMissingPassphraseService missingPassphraseService;

		/// <summary>
		/// Resolves every service from ServiceLocator. Only viewService and owner are null-checked,
		/// by the base constructor.
		/// </summary>
		public CreateRootCommand(ViewModelBase owner)
			: this(
				owner,
				ServiceLocator.Get<IViewService>(),
				ServiceLocator.Get<IDeviceUserFacade>(),
				ServiceLocator.Get<IDeviceCache>(),
				ServiceLocator.Get<IDeviceFacade>(),
				ServiceLocator.Get<IProgressService>(),
				ServiceLocator.Get<ICertificateAuthorityPassphraseHelper>(),
				ServiceLocator.Get<IMissingPassphraseService>())
		{
		}

		public CreateRootCommand(
			ViewModelBase owner,
			IViewService viewService,
			IDeviceUserFacade deviceUserFacade,
			IDeviceCache deviceCache,
			IDeviceFacade deviceFacade,
			IProgressService progressService,
			ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
			IMissingPassphraseService missingPassphraseService)
			: base(viewService, owner)
		{
			this.deviceCache = deviceCache;
			this.deviceFacade = deviceFacade;
			this.progressService = progressService;
			this.deviceUserFacade = deviceUserFacade;
			this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
			this.missingPassphraseService = missingPassphraseService;
		}

		public override bool CanExecute(object parameter)
		{
			// This is a direct cast: a null parameter yields false, but a parameter of another
			// type throws InvalidCastException.
			var viewModel = (DeviceViewModel)parameter;
			return viewModel != null && viewModel.NetworkStatus == NetworkStatus.Up;
		}

		public override void Execute(object parameter)
		{
			ExecuteAsync(parameter).CrashOnFaulted();
		}

		private async Task ExecuteAsync(object parameter)
		{
			Log.Info("ControlEvent - Setup device root account.");
			DeviceViewModel selectedDevice = (DeviceViewModel)parameter;

			// The candidates are all cache devices that are Up with MaintenanceStatus Unknown, not
			// only the selected one. They form the device set the dialog can update as a whole.
			IReadOnlyList<DeviceViewModel> mntnDevices = deviceCache.Devices
				.Where(device => device.NetworkStatus == NetworkStatus.Up && device.MaintenanceStatus == MaintenanceStatus.Unknown).ToList();

			IReadOnlyList<IdDto> deviceIds = mntnDevices
				.Select(device => new IdDto((Guid)device.ServerId, device.DeviceId.Id))
				.ToList();

			var selectedMntnDevice = deviceIds.FirstOrDefault(device =>
				device.Id == selectedDevice.DeviceId.Id &&
				device.ServerId == selectedDevice.DeviceId.ServerId);

			// CanExecute checks only the network status, so a selected device whose maintenance
			// status is known ends here silently.
			if (selectedMntnDevice is null)
			{
				return;
			}

			// Only the selected device's policies are fetched. They are combined by bitwise OR
			// starting from None, so an empty reply yields None.
			var devicePasswordPolicyDtos = await GetDevicePasswordPoliciesAsync(new[] { selectedMntnDevice });
			PasswordPolicies passwordPolicies = devicePasswordPolicyDtos
				.Select(d => d.PasswordPolicies)
				.Aggregate(PasswordPolicies.None, (PasswordPolicies current, PasswordPolicies policy) => current | policy);

			await ShowSetRootDialogAsync(deviceIds, selectedMntnDevice, passwordPolicies);
		}

		private async Task ShowSetRootDialogAsync(IReadOnlyList<IdDto> devices, IdDto selectedDevice, PasswordPolicies passwordPolicies)
		{
			var users = new List<UserNameViewModel>
			{
				new(VapixCredentials.DefaultAdminUser, false, false, false)
			};

			// The last argument is true only when more than one candidate device exists. The
			// single offered user is preselected below.
			var dialogViewModel = new SetCredentialsDialogViewModel(users, 64, true, passwordPolicies, devices.Count > 1);
			dialogViewModel.SelectedUser = dialogViewModel.Users.First();

			// ShowDialog returns a nullable bool, so both false and null end the command.
			if (ViewService.ShowDialog<SetCredentialsDialog>(Owner, dialogViewModel) != true)
			{
				return;
			}

			// When the dialog's IsUpdatingAllDevices is set, every candidate goes through
			// passphrase verification; otherwise only the selected device does.
			IReadOnlyList<IdDto> mntnDeviceIds = dialogViewModel.IsUpdatingAllDevices
				? await VerifyCertificateAuthorityPassphraseAsync(devices)
				: await VerifyCertificateAuthorityPassphraseAsync(new[] { selectedDevice });

			// An empty list means some server's passphrase step did not succeed, so nothing is
			// sent.
			if (mntnDeviceIds.IsEmpty())
			{
				return;
			}

			var resultList = await SendCreateRootAsync(mntnDeviceIds, dialogViewModel.Password, dialogViewModel.SelectedUser.Name);
			var results = await ToDeviceOperationResultDtosAsync(resultList);
			ShowInvalidIfNeeded(results);
		}

		private async Task<IReadOnlyList<DevicePasswordPolicyDto>> GetDevicePasswordPoliciesAsync(IReadOnlyList<IdDto> deviceIds)
		{
			// RethrowExceptions is not set here, unlike in the other two progress calls. A null
			// from the facade and a null from the progress call are both replaced by an empty
			// list, so ExecuteAsync always aggregates a non-null sequence.
			var devicePasswordPolicyDtos = await progressService.ShowProgressWithTelemetryAsync(Owner, async (
				IProgressViewModel model, CancellationToken ct) =>
			{
				model.Title = Resources.Devices_SetRoot_Title;
				model.Message = Resources.Devices_GetPolicies;
				model.AddErrorMessage<Exception>(Resources.Devices_GetPolicies_Failed);

				IReadOnlyList<DevicePasswordPolicyDto> devicePasswordPolicies = await deviceUserFacade.GetPasswordPoliciesAsync(deviceIds, ct);
				return devicePasswordPolicies ?? new List<DevicePasswordPolicyDto>(0);
			}, UserInteractionTelemetryResources.RetrievingDevicePasswordPolicies);

			return devicePasswordPolicyDtos != null ? devicePasswordPolicyDtos : new List<DevicePasswordPolicyDto>(0);
		}

		private async Task<IReadOnlyList<OperationResultDto>> SendCreateRootAsync(
			IReadOnlyList<IdDto> deviceIds,
			string password,
			string userName)
		{
			IReadOnlyList<OperationResultDto> resultList = await progressService
					.ShowProgressWithTelemetryAsync(Owner, (IProgressViewModel model, CancellationToken ct) =>
					{
						model.Title = Resources.Devices_SetRoot_Title;
						model.Message = Resources.Devices_SetRoot;
						model.AddErrorMessage<Exception>(Resources.Devices_SetRoot_Failed);
						// RethrowExceptions is set, so a failure in the create call propagates to
						// ExecuteAsync.
						model.RethrowExceptions = true;

						return deviceUserFacade.CreateRootUserAsync(deviceIds, password, userName, ct);
					}, UserInteractionTelemetryResources.SettingRootPasswordOnDevices).WhereCompleted();
			return resultList;
		}

		private async Task<IEnumerable<DeviceOperationResultDto>> ToDeviceOperationResultDtosAsync(
			IReadOnlyList<OperationResultDto> resultList)
		{
			// Device data is fetched for every result id. Matching uses only the device Id, and a
			// result whose device is not returned gets a null device in its DTO.
			IReadOnlyList<ConfigurableDeviceDto> devices = await GetDevicesAsync(resultList.Select(result => result.Id));

			return resultList.Convert(result => new DeviceOperationResultDto(
				result.Id.ServerId,
				devices.FirstOrDefault(device => device.Id == result.Id.Id),
				result.OperationResult == DeviceOperationResult.Success,
				result.OperationResult));
		}

		private Task<IReadOnlyList<ConfigurableDeviceDto>> GetDevicesAsync(IEnumerable<IdDto> deviceIds)
		{
			return progressService.ShowProgressWithTelemetryAsync(Owner, (IProgressViewModel model, CancellationToken ct) =>
			{
				model.Title = Resources.Devices_Get_Title;
				model.Message = Resources.Devices_Get;
				model.AddErrorMessage<Exception>(Resources.Devices_Get_Failed);
				model.RethrowExceptions = true;

				return deviceFacade.GetDevicesAsync(deviceIds.ToList(), ct);
			}, UserInteractionTelemetryResources.RetrievingDevices).WhereCompleted();
		}

		private async Task<IReadOnlyList<IdDto>> VerifyCertificateAuthorityPassphraseAsync(IReadOnlyList<IdDto> deviceIds)
		{
			// Devices are grouped by server so the passphrase is handled once per server. For
			// example, devices A and B on server 1 and C on server 2 lead to two passphrase
			// checks.
			Dictionary<Guid, List<IdDto>> devicesPartitionedByServerId = deviceIds
				.GroupBy(d => d.ServerId)
				.ToDictionary(g => g.Key, g => g.ToList());

			var confirmedDeviceIds = new List<IdDto>();

			foreach (KeyValuePair<Guid, List<IdDto>> kvp in devicesPartitionedByServerId)
			{
				var serverId = new ServerId(kvp.Key);
				bool passphraseConfirmed = await TrySetCertificateAuthorityPassphraseAsync(new PasswordDialogViewModel(), serverId);

				if (passphraseConfirmed)
				{
					confirmedDeviceIds.AddRange(kvp.Value);
				}
				else
				{
					// One unconfirmed server discards every device, including those on servers
					// already confirmed.
					return new List<IdDto>();
				}
			}

			return confirmedDeviceIds;
		}

		private async Task<bool> TrySetCertificateAuthorityPassphraseAsync(PasswordDialogViewModel passwordDialog, ServerId serverId)
		{
			TryGetPassphraseResult result = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, passwordDialog, Owner);

			bool isSuccessful = false;

			// A passphrase the user entered counts only if HandleMissingPassphraseAsync accepts
			// it. An existing passphrase, a missing certificate authority or an empty entry all
			// let the flow continue. Any other result type leaves the result false.
			switch (result.ResultType)
			{
				case TryGetPassphraseResultType.UserAddedPassphrase:

					if (await missingPassphraseService.HandleMissingPassphraseAsync(Owner, new[] { serverId }, result.Passphrase))
					{
						isSuccessful = true;
					}

					break;
				case TryGetPassphraseResultType.AlreadyExists:
				case TryGetPassphraseResultType.CertificateAuthorityMissing:
				case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
					isSuccessful = true;
					break;
			}

			return isSuccessful;
		}
	}
}

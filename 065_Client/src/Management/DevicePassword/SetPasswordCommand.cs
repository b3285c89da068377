/*
 * Sets a new password for one chosen user on the selected devices. Execute starts ExecuteAsync and
 * passes its task to CrashOnFaulted rather than awaiting it. ExecuteAsync loads the users of each
 * device, stops early when the load returns null or no user names are found, merges the devices'
 * password policies and filters the device list before showing the credentials dialog. After the
 * user confirms, the certificate authority passphrase step always runs before the new password is
 * sent, and only devices that remain after filtering and hold that user name are updated.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Common.UI.Dialogs.Credentials;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword.Internal;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword
{
	/// <summary>
	/// A command for setting a password on the selected user.
	/// </summary>
	public class SetPasswordCommand : UserNameCommandBase
	{
		private readonly IDeviceUserService deviceUserService;
		private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
		private readonly IMissingPassphraseService missingPassphraseService;

		/// <summary>
		/// Initializes a new instance of the <see cref="SetPasswordCommand"/> class.
		/// </summary>
		/// <param name="owner">The owner of this command.</param>
		/// <param name="selectedDevices">The selected devices.</param>
		/// <param name="invalidDevices"></param>
		public SetPasswordCommand(ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, IEnumerable<InvalidDeviceViewModel> invalidDevices)
			: base(ServiceLocator.Get<IViewService>(), owner, selectedDevices, invalidDevices)
		{
			// This constructor resolves every dependency from ServiceLocator; the other
			// constructor takes them as arguments.
			this.deviceUserService = ServiceLocator.Get<IDeviceUserService>();
			certificateAuthorityPassphraseHelper = ServiceLocator.Get<ICertificateAuthorityPassphraseHelper>();
			missingPassphraseService = ServiceLocator.Get<IMissingPassphraseService>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SetPasswordCommand"/> class.
		/// </summary>
		/// <param name="viewService">An instance of ViewService.</param>
		/// <param name="deviceUserService">An instance of DeviceUserService.</param>
		/// <param name="owner">The owner of this command.</param>
		/// <param name="selectedDevices">The selected devices.</param>
		/// <param name="invalidDevices"></param>
		/// <param name="certificateAuthorityPassphraseHelper"></param>
		/// <param name="missingPassphraseService"></param>
		public SetPasswordCommand(IViewService viewService,
			IDeviceUserService deviceUserService,
			ViewModelBase owner,
			Func<IEnumerable<IdDto>> selectedDevices,
			IEnumerable<InvalidDeviceViewModel> invalidDevices,
			ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
			IMissingPassphraseService missingPassphraseService)
			: base(viewService, owner, selectedDevices, invalidDevices)
		{
			this.deviceUserService = deviceUserService;
			this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
			this.missingPassphraseService = missingPassphraseService;
		}

		/// <inheritdoc/>
		public override void Execute(object parameter)
		{
			ExecuteAsync().CrashOnFaulted();
		}
		
		internal async Task ExecuteAsync()
		{
			Log.Info("ControlEvent - Setting password on user.");

			// A null list ends the command without any message or dialog.
			IList<DeviceUsersDto> devices = await deviceUserService.TryGetDeviceUsersAsync(Owner, SelectedDevices().ToList());
			if (devices != null)
			{
				var distinctUsers = GetDistinctUsernames(devices);

				// An empty user set gives an information box and stops before any filtering or
				// dialog.
				if (!distinctUsers.Any())
				{
					ViewService.ShowMessageBoxWithTelemetry(Owner, Resources.User_SetPassword_NoUsers, Resources.User_SetPassword_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectedDeviceHasNoUsersToSetPassword);
					return;
				}

				// Policies are OR-ed across all fetched devices, starting from None, so each
				// device's flags end up in the set passed to the dialog. For example, X from one
				// device and Y from another give X | Y, and an empty list gives None.
				var availablePasswordPolicies = devices
					.Select(d => d.PasswordPolicies)
					.Aggregate(PasswordPolicies.None, (current, policy) => current | policy);

				var filteredDevices = FilterIncompatiblePasswordPolicies(devices);

				// The command stops here when ShowInvalidDevices returns false.
				var invalidDevicesShown = ShowInvalidDevices(filteredDevices.Any());
				if (!invalidDevicesShown)
				{
					return;
				}

				var users = CreateViewModels(filteredDevices, distinctUsers);

				// Takes the smallest limit so one password fits every target device. For example,
				// limits of 32 and 64 give 32.
				int maxPasswordLength = filteredDevices.Min(device => device.MaxPasswordLength);

				// isUserSettable is false, so the dialog edits the password of an existing user
				// rather than a new name.
				var viewModel = new SetCredentialsDialogViewModel(users, maxPasswordLength, isUserSettable: false, availablePasswordPolicies);

				// ShowDialog returns a nullable bool, and null counts the same as cancel.
				if (ViewService.ShowDialog<SetCredentialsDialog>(Owner, viewModel) ?? false)
				{
					// Built from filteredDevices, so devices removed by the filter are never
					// updated.
					var deviceIds = GetDevicesWithUser(filteredDevices, viewModel.SelectedUser.Name);

					// Runs before the password change. Whatever result the switch below handles
					// without throwing, the password is still set afterwards.
					await TrySetCertificatePassphraseAsync(viewModel, deviceIds);

					await deviceUserService.SetPasswordAsync(Owner, deviceIds.ToList(), viewModel.SelectedUser.Name, viewModel.Password);
				}
			}
		}

		private async Task TrySetCertificatePassphraseAsync(SetCredentialsDialogViewModel viewModel, IEnumerable<IdDto> deviceIds)
		{
			// Only the ServerId of the first target device is used for the passphrase lookup.
			TryGetPassphraseResult result = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(deviceIds.First().ServerId, new PasswordDialogViewModel(), Owner);

			switch (result.ResultType)
			{
				case TryGetPassphraseResultType.CertificateAuthorityMissing:
					//Ok, no certificate authority. Move ahead normally
					break;

				case TryGetPassphraseResultType.UserAddedPassphrase:
					// The entered passphrase is passed with the server ids of all target devices,
					// cast to the ServerId type that the service takes.
					await missingPassphraseService.HandleMissingPassphraseAsync(Owner, deviceIds.Select(d => (Telvonex.ClientCommunication.Servers.ServerId)d.ServerId).ToList(), result.Passphrase);
					break;

				case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
					//Ok, on purpose blank. Move ahead normally
					break;

				case TryGetPassphraseResultType.AlreadyExists:
					//Ok, already done. Move ahead normally
					break;

				// Cancel only leaves the switch, so the password change still follows.
				case TryGetPassphraseResultType.Canceled:
					//The button cancel was pressed
					break;

				// The error box is owned by the dialog view model, and the password change still
				// runs after it.
				case TryGetPassphraseResultType.CertificateAuthorityExpired:
					//CA expired. Show message to user
					ViewService.ShowMessageBoxWithTelemetry(viewModel, Resources.SetHttpsConfigurationCommand_FailedCaExpired, Resources.SetHttpsConfigurationDialog_Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.SetHttpsConfigurationFailedCaExpired);
					break;

				default:
					// Any result value not listed above raises an assertion failure instead of
					// being ignored.
					throw Asserter.FailException($"Unknown passphrase result code {result.ResultType}");
			}
		}
	}
}

using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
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
	/// A command for removing the selected user.
	/// </summary>
	public class RemoveUserCommand : UserNameCommandBase
	{
		private static readonly string RootUserName = "root";

		private readonly IDeviceUserService deviceUserService;

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveUserCommand"/> class.
		/// </summary>
		/// <param name="owner">The owner of this command.</param>
		/// <param name="selectedDevices">The selected devices.</param>
		/// <param name="invalidDevices"></param>
		public RemoveUserCommand(ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, IEnumerable<InvalidDeviceViewModel> invalidDevices)
			: this(ServiceLocator.Get<IViewService>(), ServiceLocator.Get<IDeviceUserService>(), owner, selectedDevices, invalidDevices)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveUserCommand"/> class.
		/// </summary>
		/// <param name="viewService">An instance of ViewService.</param>
		/// <param name="deviceUserService">An instance of DeviceUserService.</param>
		/// <param name="owner">The owner of this command.</param>
		/// <param name="selectedDevices">The selected devices.</param>
		/// <param name="invalidDevices"></param>
		public RemoveUserCommand(IViewService viewService, IDeviceUserService deviceUserService, ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, IEnumerable<InvalidDeviceViewModel> invalidDevices)
			: base(viewService, owner, selectedDevices, invalidDevices)
		{
			this.deviceUserService = deviceUserService;
		}

		/// <inheritdoc/>
		public override void Execute(object parameter)
		{
			ExecuteAsync().CrashOnFaulted();
		}

		private async Task ExecuteAsync()
		{
			Log.Info("ControlEvent - Removing user.");

			IList<DeviceUsersDto> devices = await deviceUserService.TryGetDeviceUsersAsync(Owner, SelectedDevices().ToList());
			if (devices != null)
			{
				bool anyDevicesAvailable = devices.Any();
				// The flag tells the invalid-device step whether any device is left to work on. A
				// false result ends the command before any user list is built.
				var invalidDevicesShown = ShowInvalidDevices(anyDevicesAvailable);

				if (!invalidDevicesShown)
				{
					return;
				}

				// Root is never offered for removal. Except also drops duplicates and uses the
				// default ordinal comparer, so only the exact name "root" is excluded and "Root"
				// stays.
				IEnumerable<string> users = GetDistinctUsernames(devices).Except(new[] { RootUserName });
				// A device set whose only user is root gets the information message, not the
				// dialog.
				if (!users.Any())
				{
					ViewService.ShowMessageBoxWithTelemetry(Owner, Resources.RemoveUserCommand_NoUsers, Resources.RemoveUserDialogViewModel_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectedDeviceHasNoUsers);
					return;
				}

				var viewModel = new RemoveUserDialogViewModel(CreateViewModels(devices, users));

				// A null result, a window closed without a result, counts as cancel.
				if (ViewService.ShowDialog<RemoveUserDialog>(Owner, viewModel) ?? false)
				{
					// The removal goes only to devices that have the chosen user, not to every
					// selected device.
					IEnumerable<IdDto> deviceIds = GetDevicesWithUser(devices, viewModel.SelectedUser.Name);

					await deviceUserService.RemoveUserAsync(Owner, deviceIds, viewModel.SelectedUser.Name);
				}
			}
		}
	}
}

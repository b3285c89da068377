/*
 * Lets the user enter one user name and password and check them against every auxiliary device
 * currently listed, then copies the results back onto those device view models. ExecuteAsync shows
 * the credentials dialog and runs the check under a progress dialog through
 * VerifyAuxDeviceCredentialsAsync. It then applies the accepted devices with
 * UpdateAuxDeviceCredentials and warns when fewer devices were accepted than listed. The devices
 * delegate is called again at each step, so every step sees the list as it is at that moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Dialogs;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
	/// <summary>
	/// Command for verifying the credentials for aux. devices.
	/// </summary>
	/// <remarks>
	/// This is a command class rather than a static helper method, as the command is responsible for changing the
	/// state of the view model. A command also provides a natural way to name and test a specific action independently.
	/// </remarks>
	internal class VerifyCredentialsCommand : CommandBase
	{
		private readonly ISearchAuxDeviceService auxService;
		/// <summary>
		/// Called on every use instead of being captured once, so added or removed devices are
		/// taken into account.
		/// </summary>
		private readonly Func<IEnumerable<DiscoveredAuxDeviceViewModel>> devices;
		private readonly IProgressService progressService;

		/// <summary>
		/// Resolves the view and progress services from the ServiceLocator and forwards to the
		/// other constructor, which can receive them directly.
		/// </summary>
		public VerifyCredentialsCommand(ViewModelBase owner,
			ISearchAuxDeviceService auxService,
			Func<IEnumerable<DiscoveredAuxDeviceViewModel>> devices)
			: this(ServiceLocator.Get<IViewService>(),
				   auxService,
				   owner,
				   devices,
				   ServiceLocator.Get<IProgressService>())
		{
		}

		public VerifyCredentialsCommand(IViewService viewService,
			ISearchAuxDeviceService auxService,
			ViewModelBase owner,
			Func<IEnumerable<DiscoveredAuxDeviceViewModel>> devices,
			IProgressService progressService)
			: base(viewService, owner)
		{
			// Only the device delegate is checked here.
			Parameter.RequiresNotNull(devices);

			this.auxService = auxService;
			this.devices = devices;
			this.progressService = progressService;
		}

		public override bool CanExecute(object parameter)
		{
			// With no devices there is nothing to verify, so the command is disabled.
			if (devices().Any())
			{
				// Enabled only while no listed device has the AuthenticationFailed status.
				return devices().All(device => device.CredentialStatus != CredentialStatus.AuthenticationFailed);
			}

			return false;
		}

		public override void Execute(object parameter)
		{
			// Starts the asynchronous flow without awaiting it and hands the task to
			// FailOnFaulted.
			ExecuteAsync().FailOnFaulted();
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We need to show all exceptions to the user.")]
		internal async Task ExecuteAsync()
		{
			Log.Info("ControlEvent - Verify credentials");

			var cameraCredentials = new CameraCredentialsDialog
			{
				UserInstructions = Resources.Device_EnterCredentials
			};

			// Only an explicit true result continues; any other result ends the command with
			// nothing changed.
			var result = ViewService.ShowNonMvvmDialog(Owner, cameraCredentials);
			if (result == true)
			{
				var userName = cameraCredentials.UserName;
				var password = cameraCredentials.Password;
				var verifiedDevices = await VerifyAuxDeviceCredentialsAsync(userName, password);

				// A null result from the progress dialog skips both the updates and the warning.
				if (verifiedDevices != null)
				{
					UpdateAuxDeviceCredentials(verifiedDevices);

					// Compares against the list as it is now: with 3 listed devices and 2
					// accepted, the warning is shown.
					if (verifiedDevices.Count < devices().Count())
					{
						ShowWarning();
					}
				}
			}
		}

		private Task<List<DiscoveredAuxiliaryDeviceDto>> VerifyAuxDeviceCredentialsAsync(string userName, string password)
		{
			return
				progressService.ShowProgressAsync(Owner,
					async (model, ct) =>
					{
						model.Title = Resources.Device_VerifyCredentials_Title;
						model.Message = Resources.Device_VerifyCredentials;

						// Registers a failure message for exceptions of type Exception on the
						// progress model.
						model.AddErrorMessage<Exception>(Resources.Device_VerifyCredentials_Failed);

						// Builds one connection entry per listed device, each with a new Guid, the
						// entered credentials and that device's address, port, serial number,
						// digest support and interface.
						var connectioninfos = devices().Select(device =>
							new ConnectionInfoDto((Guid)device.ServerId,
								Guid.NewGuid(),
								device.IpAddress,
								device.Port,
								null as string,
								device.SerialNumber,
								userName,
								password,
								device.SupportsDigest,
								device.InterfaceId)
						).ToList();

						await this.auxService.VerifyCredentialsAsync(connectioninfos, ct);

						// Keeps only service devices without invalid credentials whose serial
						// number matches a listed device.
						var verifiedDevices = auxService.Devices
								.Where(camera =>
									!camera.ErrorStatusDto.HasInvalidCredentials && devices().Contains(d => d.SerialNumber == camera.SerialNumber))
								.ToList();

						return verifiedDevices;
					});
		}

		private void UpdateAuxDeviceCredentials(IEnumerable<DiscoveredAuxiliaryDeviceDto> verifiedDevices)
		{
			foreach (var verifiedDevice in verifiedDevices)
			{
				// Matches by serial number and takes the first hit if several listed devices share
				// one.
				var device = devices().FirstOrDefault(d => d.SerialNumber == verifiedDevice.SerialNumber);
				if (device == null)
				{
					// Should never be null. - Just in case...
					continue;
				}

				device.IsModelNotSupported = verifiedDevice.ErrorStatusDto.IsModelNotSupported;
				device.IsFirmwareObsolete = verifiedDevice.ErrorStatusDto.IsFirmwareObsolete;
				device.CredentialStatus = verifiedDevice.ErrorStatusDto.CredentialStatus;
				device.IsCommunicationError = verifiedDevice.ErrorStatusDto.IsCommunicationError;

				device.Model = verifiedDevice.Model;
				device.IsSupportingHttps = verifiedDevice.IsSupportingHttps;

				// Marks the device as checked after its status, model and HTTPS support are
				// copied.
				device.IsChecked = true;
			}
		}

		private void ShowWarning()
		{
			// Uses an OK button and the Hand icon.
			ViewService.ShowMessageBox(
				Owner,
				Resources.VerifyCredentialsCommand_SomeFailed,
				Resources.Device_VerifyCredentials_Title,
				System.Windows.MessageBoxButton.OK,
				System.Windows.MessageBoxImage.Hand);
		}
	}
}

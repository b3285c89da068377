/*
 * Sets root credentials on discovered devices. The public SetCredentialsAsync shows a credentials
 * dialog and then targets either the selected device or every device needing setup. A progress
 * view wraps a batch call to the facade caller, whose per-device callback updates each matching
 * view model and records any failure in a shared SetCredentialsResult. If that result shows an
 * error after the batch, one error message box is shown. SetCredentialAsync is a separate
 * single-device path that builds a ConnectionInfoDto from a configured device, its verified
 * response and the dialog's choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication;
using Telvonex.Core.Logging;
using Telvonex.Net.Vapix;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.DeviceHandling;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    internal class SetCredentialsService : ISetCredentialsService
    {
        /// <summary>
        /// Password length limit handed to the dialog view model.
        /// </summary>
        private const int MaxPasswordLength = 64;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly ICredentialsFacadeCaller facadeCaller;

        public SetCredentialsService(
            IViewService viewService,
            IProgressService progressService,
            ICredentialsFacadeCaller facadeCaller)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.facadeCaller = facadeCaller;
        }

        public async Task SetCredentialsAsync(
            IViewModelBase viewModelBase,
            IDiscoveredDeviceViewModel selectedDevice,
            IEnumerable<IDiscoveredDeviceViewModel> devicesNeedsUserSetup)
        {
            var setCredentialsViewModel = ShowSetCredentialsDialog(viewModelBase);
            // A null view model means the dialog was not confirmed, so no device is touched.
            if (setCredentialsViewModel is null)
            {
                Log.Info("ControlEvent - Set credentials canceled.");
                return;
            }

            // The dialog's update-all checkbox decides the target: the whole list of devices
            // needing setup, or only the selected device wrapped in a one-element array.
            IEnumerable<IDiscoveredDeviceViewModel> devicesToSetCredentialsTo =
                setCredentialsViewModel.IsUpdatingAllDevices ? devicesNeedsUserSetup :
                    new[] { selectedDevice };

            var result = await SetCredentialsAsync(
                viewModelBase,
                devicesToSetCredentialsTo,
                setCredentialsViewModel.SelectedUser.Name,
                setCredentialsViewModel.Password);

            // HasError is set when any device in the batch reports an error, so one failure yields
            // a single message box for the whole batch.
            if (result.HasError)
            {
                ShowSetPasswordFailedWarning();
            }
        }

        public async Task<DeviceCredentialsResponseDto> SetCredentialAsync(
            IViewModelBase viewModelBase,
            ConfigurableDeviceDto device,
            DeviceCredentialsResponseDto verifiedDevice,
            SetCredentialsDialogViewModel setCredentialsViewModel,
            CancellationToken ct)
        {
            var connectionInfoDto = CreateConnectionInfoDto(device, verifiedDevice, setCredentialsViewModel);
            // An empty discoveryId is passed; the connection info carries the device identity
            // taken from the verified response.
            var result = await facadeCaller.SetRootCredentialsAsync(connectionInfoDto, string.Empty, ct);
            return result;
        }

        private async Task<SetCredentialsResult> SetCredentialsAsync(
            IViewModelBase viewModelBase,
            IEnumerable<IDiscoveredDeviceViewModel> devicesNeedsUserSetup,
            string userName,
            string password)
        {
            // Each device is flagged as setting credentials before the batch starts; the response
            // callback clears the flag for each device it can match.
            foreach (var device in devicesNeedsUserSetup)
            {
                device.IsSettingCredentials = true;
                Log.Debug("Setting root credentials on {0}", device.MacAddress);
            }

            return await progressService.ShowProgressAsync(
                viewModelBase,
                (model, ct) =>
                    {
                        model.Title = Resources.Device_SetPassword_Title;
                        model.Message = Resources.Devices_SetRoot;
                        // Registers the set-password failure text for exceptions raised while the
                        // progress view runs.
                        model.AddErrorMessage<Exception>(Resources.Device_SetPassword_Failed);

                        return SetCredentialsInternalAsync(devicesNeedsUserSetup, ct, userName, password);
                    });
        }

        private async Task<SetCredentialsResult> SetCredentialsInternalAsync(
            IEnumerable<IDiscoveredDeviceViewModel> devicesNeedsUserSetup,
            CancellationToken ct, string userName, string password)
        {
            // A class instance, not a bool, so the callback lambda can set HasError and the
            // returned object carries the change.
            var result = new SetCredentialsResult(hasError: false);

            // Every device gets the same user name and password in its request DTO.
            var devicesToUpdate = devicesNeedsUserSetup.Select(viewModel =>
                Converter.ToDeviceCredentialsRequestDto(viewModel.Device, userName, password)).ToList();

            var successfulCount = 0;

            // Called once per device response, taking either the failure branch or the success
            // branch.
            var partialResult = new RemotePartialResult<DeviceCredentialsResponseDto>(updatedDevice =>
            {
                if (updatedDevice.ErrorStatusDto.HasError)
                {
                    Log.Debug("Failed to set root credentials on: {0}", updatedDevice.MacAddress);

                    // Matching is by DeviceIdentifier; with no match only the batch error flag
                    // changes.
                    var failedDeviceViewModel = FindMatchingDeviceViewModel(devicesNeedsUserSetup, updatedDevice);
                    if (failedDeviceViewModel != null)
                    {
                        // A failed device has its setting and verifying flags cleared and its
                        // error status updated.
                        failedDeviceViewModel.IsSettingCredentials = false;
                        failedDeviceViewModel.IsVerifyingCredentials = false;
                        failedDeviceViewModel.UpdateErrorStatus(updatedDevice.ErrorStatusDto);
                    }

                    // Later successes never reset this, so a single failed device marks the whole
                    // batch as failed.
                    result.HasError = true;
                    return;
                }

                Log.Debug("Set root credentials successfully on {0}", updatedDevice.MacAddress);
                // Counts error-free responses, including unmatched ones, and is used only in the
                // final log line.
                successfulCount++;
                var successfulDeviceViewModel = FindMatchingDeviceViewModel(devicesNeedsUserSetup, updatedDevice);

                if (successfulDeviceViewModel != null)
                {
                    successfulDeviceViewModel.IsSettingCredentials = false;
                    successfulDeviceViewModel.UpdateErrorStatus(updatedDevice.ErrorStatusDto);
                    // Stores the new user name and password on the matched view model.
                    successfulDeviceViewModel.UpdateCredentials(updatedDevice, userName, password);
                }
                else
                {
                    Log.Warn("Could not find device matching {0}", updatedDevice.MacAddress);
                }
            });

            await facadeCaller.SetRootCredentialsAsync(devicesToUpdate, partialResult, ct);

            // After the batch, every targeted device has its verifying flag cleared, whether or
            // not a response arrived for it.
            foreach (var device in devicesNeedsUserSetup)
            {
                device.IsVerifyingCredentials = false;
            }

            Log.Info("Finished setting credentials. Successful: {0}, Total: {1}", successfulCount, devicesToUpdate.Count());

            return result;
        }

        /// <summary>
        /// Holds a public mutable field so the partial-result callback and the caller share one
        /// error flag.
        /// </summary>
        private class SetCredentialsResult
        {
            public bool HasError;

            public SetCredentialsResult(bool hasError)
            {
                this.HasError = hasError;
            }
        }

        private SetCredentialsDialogViewModel ShowSetCredentialsDialog(IViewModelBase viewModelBase)
        {
            // The only choice offered is VapixApi.DefaultAdminUser, marked as neither root nor
            // empty.
            var userNames = new List<UserNameViewModel>() 
            { 
                new UserNameViewModel(VapixApi.DefaultAdminUser, isRootUser: false, isEmptyUser: false) 
            };

            var viewModel = new SetCredentialsDialogViewModel(userNames, MaxPasswordLength, isUpdatingMultipleDevices: true);
            // The single user is preselected and selection is locked, so the dialog only collects
            // the password and the update-all choice.
            viewModel.SelectedUser = viewModel.Users.First();
            viewModel.IsUserSelectionEnabled = false;
            viewModel.UpdateAllCheckboxVisibility = Visibility.Visible;

            var dialogResult = viewService.ShowDialog<SetCredentialsDialog>(viewModelBase, viewModel);

            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            return dialogResult != true ? null : viewModel;
        }

        private ConnectionInfoDto CreateConnectionInfoDto(
            ConfigurableDeviceDto device, 
            DeviceCredentialsResponseDto verifiedDevice, 
            SetCredentialsDialogViewModel setCredentialsViewModel)
        {
            // Server, address, port, API mode and MAC come from the configured device; identifier,
            // security mode and interface come from the verified response; user and password come
            // from the dialog.
            return new ConnectionInfoDto(
                device.ServerId,
                verifiedDevice.DeviceIdentifier,
                device.Address,
                device.Port,
                device.ApiMode,
                device.MacAddress,
                setCredentialsViewModel.SelectedUser.Name,
                setCredentialsViewModel.Password,
                verifiedDevice.SecurityMode,
                verifiedDevice.InterfaceId);
        }

        private ErrorStatusDto CreateErrorStatusDto()
        {
            var errorStatus = new ErrorStatusDto(CredentialStatus.Verified, true , false, false, false, false, false, false, false, false, false);
            return errorStatus;
        }

        private void ShowSetPasswordFailedWarning()
        {
            // Uses the same failure text as the progress view's exception message.
            viewService.ShowMessageBox(
                Resources.Device_SetPassword_Failed,
                Resources.Device_SetPassword_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        private static IDiscoveredDeviceViewModel FindMatchingDeviceViewModel(
            IEnumerable<IDiscoveredDeviceViewModel> deviceViewModels,
            DeviceCredentialsResponseDto deviceCredentialsResponse)
        {
            // Returns the first view model with an equal DeviceIdentifier, or null if none
            // matches; with duplicates the earliest wins.
            return deviceViewModels.FirstOrDefault(viewModel =>
                viewModel.Device.DeviceIdentifier == deviceCredentialsResponse.DeviceIdentifier);
        }
    }
}

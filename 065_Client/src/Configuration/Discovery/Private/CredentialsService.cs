/*
 * Runs the credential dialogs for a discovered device: it enters and verifies credentials, and it
 * sets a new root password. EditCredentials opens the enter-credentials dialog and gives it
 * VerifyCredentialsAsync as its verification callback, so the device is checked from inside the
 * dialog and the returned bool decides acceptance. SetCredentialsAsync shows the set-credentials
 * dialog and calls the discovery facade only after the user confirms. Both facade calls run
 * through progressService, which shows progress, registers an error message and records telemetry.
 * A null result from it ends the method early.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Telvonex.Net.Vapix.Credentials;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs.Credentials;
using Client.Properties;
using UserNameViewModel = Client.Management.DevicePassword.Internal.UserNameViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private
{
    internal class CredentialsService : ICredentialsService
    {
        #region Fields

        private readonly IDeviceDiscoveryFacade deviceDiscoveryFacade;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;

        private readonly ILog log = Log.Create("DeviceDiscovery");

        /// <summary>
        /// Holds the view model of the latest enter-credentials dialog and is replaced on each
        /// EditCredentials call. It is internal rather than private, so other code in the assembly
        /// can read it.
        /// </summary>
        internal EnterCredentialsDialogViewModel EnterCredentialsDialogViewModel;

        #endregion

        #region Construction

        public CredentialsService(IDeviceDiscoveryFacade deviceDiscoveryFacade, IViewService viewService, IProgressService progressService)
        {
            this.deviceDiscoveryFacade = deviceDiscoveryFacade;
            this.viewService = viewService;
            this.progressService = progressService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the dialog modally and ignores its result, because VerifyCredentialsAsync decides
        /// whether the entered credentials are accepted.
        /// </summary>
        public void EditCredentials(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice)
        {
            Log.Info("ControlEvent - Edit credentials");
            // selectedDevice, its Device and DeviceConnection must be non-null, or this logging
            // line throws before any dialog opens.
            log.Trace("Enter {0} Connection={1} {2}", selectedDevice.Device.DeviceConnection.MainAddress, selectedDevice.Device.DeviceConnection.Protocol.ToString(), selectedDevice.Device.DeviceConnection.Authentication.ToString());
            EnterCredentialsDialogViewModel = new EnterCredentialsDialogViewModel(selectedDevice, VerifyCredentialsAsync);
            viewService.ShowDialog<EnterCredentialsDialog>(viewModelBase, EnterCredentialsDialogViewModel);
        }

        public async Task SetCredentialsAsync(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice)
        {
            Log.Info("ControlEvent - Set credentials");
            log.Trace("Enter {0} Connection={1} {2}", selectedDevice.Device.DeviceConnection.MainAddress, selectedDevice.Device.DeviceConnection.Protocol.ToString(), selectedDevice.Device.DeviceConnection.Authentication.ToString());
            // Only the default admin user is offered, so the list has exactly one entry and First
            // below always selects it.
            var users = new List<UserNameViewModel>
            {
                new UserNameViewModel(VapixCredentials.DefaultAdminUser, false, false, false),
            };

            // A reported limit of 0 falls back to 64; for example, 32 stays 32 and 0 becomes 64.
            var maxLength = selectedDevice.Device.MaxPasswordLength != 0 ? selectedDevice.Device.MaxPasswordLength : 64;
            var setCredentialsViewModel = new SetCredentialsDialogViewModel(users, maxLength, true, selectedDevice.Device.PasswordPolicies, true);
            setCredentialsViewModel.SelectedUser = setCredentialsViewModel.Users.First();
            // ShowDialog returns bool?, so both false and null end the method without contacting
            // the device.
            if (viewService.ShowDialog<SetCredentialsDialog>(viewModelBase, setCredentialsViewModel) != true)
            {
                return;
            }

            var setRootCredentialsResult = await progressService.ShowProgressWithTelemetryAsync(viewModelBase, async (model, ct) =>
            {
                model.Title = Resources.Device_SetPassword_Title;
                model.Message = Resources.Device_SetPassword;
                model.AddErrorMessage<Exception>(Resources.Device_SetPassword_Failed);
                // User setup is applied only when the device does not already report it as
                // required; IsUserSetupRequired true gives applyUserSetup false.
                var applyUserSetup = !selectedDevice.Device.ErrorStatusDto.IsUserSetupRequired;
                return await deviceDiscoveryFacade.SetRootCredentialsAsync((ServerIdDto)selectedDevice.Device.ServerId, selectedDevice.Device.DiscoveryId, new DeviceCredentialsDto(setCredentialsViewModel.SelectedUser.Name, setCredentialsViewModel.Password), applyUserSetup, setCredentialsViewModel.IsUpdatingAllDevices, ct);
            }, UserInteractionTelemetryResources.SettingPassword);

            // A null result returns here, before HttpsOptions is changed.
            if (setRootCredentialsResult == null)
            {
                return;
            }

            // Unlike the null case, these failures only show a message, and execution continues to
            // the HttpsOptions assignment.
            if (setRootCredentialsResult.IsCommunicationError || setRootCredentialsResult.IsUserSetupRequired)
            {
                viewService.ShowMessageBoxWithTelemetry(viewModelBase, Resources.Device_SetPassword_Failed, Resources.Device_SetPassword_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToSetCredentials);
            }

            // Reached after every non-null result, including the failures reported just above.
            selectedDevice.HttpsOptions = HttpsOptions.Preferred;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns true when the credentials count as accepted and false otherwise. The checks run
        /// in a fixed order and the first matching flag decides the message and the result. For
        /// example, a result with both HasInvalidCredentials and IsCommunicationError shows only
        /// the invalid-credentials text and returns false.
        /// </summary>
        private async Task<bool> VerifyCredentialsAsync(IDiscoveredDeviceViewModel selectedDevice, IEnterCredentialsDialogViewModel enterCredentialsViewModel)
        {
            Log.Info("ControlEvent - Verify credentials");
            var result = await progressService.ShowProgressWithTelemetryAsync(enterCredentialsViewModel, async (model, ct) =>
            {
                model.Title = enterCredentialsViewModel.Title;
                model.Message = Resources.Device_VerifyCredentials;
                model.AddErrorMessage<Exception>(Resources.Device_VerifyCredentials_Failed);
                // The dialog supplies the user name, password, the all-devices choice and whether
                // unencrypted authentication is allowed.
                return await deviceDiscoveryFacade.VerifyCredentialsAsync((ServerIdDto)selectedDevice.Device.ServerId, selectedDevice.Device.DiscoveryId, new DeviceCredentialsDto(enterCredentialsViewModel.UserName, enterCredentialsViewModel.Password), enterCredentialsViewModel.IsUpdatingAllDevices, enterCredentialsViewModel.HasUnencryptedAuthentication, ct);
            }, UserInteractionTelemetryResources.VerifyingDeviceCredentials);

            // Returns false with no message from this method.
            if (result == null)
            {
                return false;
            }

            if (result.IsBruteForceProtectionTriggered)
            {
                // Regex.Unescape turns escape sequences in the resource text, such as \n, into
                // real characters before display.
                viewService.ShowMessageBoxWithTelemetry(enterCredentialsViewModel, Regex.Unescape(Resources.BruteForceProtectionTriggered_Description), enterCredentialsViewModel.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyCredentials);
                return false;
            }

            if (result.HasInvalidCredentials)
            {
                // VAPIX-mode devices get a different invalid-credentials resource text from other
                // API modes.
                if (selectedDevice.Device.ApiMode is ApiMode.Vapix)
                {
                    viewService.ShowMessageBoxWithTelemetry(enterCredentialsViewModel, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials_DeviceClocksUnsync), enterCredentialsViewModel.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyCredentials);
                }
                else
                {
                    viewService.ShowMessageBoxWithTelemetry(enterCredentialsViewModel, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials), enterCredentialsViewModel.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyCredentials);
                }

                return false;
            }

            // This case shows a message but still returns true, so the dialog treats the
            // credentials as verified.
            if (result.HasUnsupportedOnvifHttpsOption)
            {
                viewService.ShowMessageBoxWithTelemetry(enterCredentialsViewModel, Regex.Unescape(Resources.CredentialsDialog_UnsupportedOnvifHttpsOption), enterCredentialsViewModel.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.UnsupportedOnvifHttpsOptionWhenVerifyingCredentials);
                return true;
            }

            // Any one of the three certificate flags leads here, and this message text is shown
            // without Regex.Unescape.
            if (result.IsCertificateError || result.IsCertificateAuthorityExpired || result.IsCertificateNameMismatch)
            {
                viewService.ShowMessageBoxWithTelemetry(enterCredentialsViewModel, Resources.Device_HttpsCertificateNotTrusted, enterCredentialsViewModel.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyCredentials);
                return false;
            }

            if (result.IsCommunicationError)
            {
                viewService.ShowMessageBoxWithTelemetry(enterCredentialsViewModel, Regex.Unescape(Resources.CredentialsDialog_CommunicationError), enterCredentialsViewModel.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyCredentials);
                return false;
            }

            // No error flag matched, so the credentials are accepted.
            return true;
        }

        #endregion
    }
}

/*
 * Asks the user for a user name and password for one discovered device and verifies them through
 * the credentials verifier while a progress dialog runs. If verification reports no error and the
 * update-all option is on, the same credentials are also sent to every other device whose
 * credentials were invalid. The returned error status decides which message box is shown and
 * whether OnOkAsync returns true or false. The user name is kept in the general user settings, so
 * it is prefilled the next time the dialog opens.
 */
using Client.Configuration.Cameras.SetupWizard.Private;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public class CredentialsDialogViewModel : DialogViewModelBase, ICredentialsDialogViewModel
    {
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ICredentialsVerifier credentialsVerifier;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IDiscoveredDeviceViewModel selectedDevice;
        private readonly IEnumerable<IDiscoveredDeviceViewModel> devicesWithInvalidCredentials;

        public string Title => Resources.CredentialsDialog_Title;

        public string UserName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Password
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Tied to the same flag that turns off digest authentication and the update-all default,
        /// so an insecure device always shows the warning.
        /// </summary>
        public Visibility InsecureVisibility => selectedDevice.HasInsecureCommunication ? Visibility.Visible : Visibility.Collapsed;

        public bool IsUpdatingAllDevices
        {
            get => Get<bool>();
            set => Set(value);
        }

        public CredentialsDialogViewModel(IGeneralUserSettings generalUserSettings,
                                          ICredentialsVerifier credentialsVerifier,
                                          IProgressService progressService,
                                          IViewService viewService,
                                          CredentialsDialogParameters parameters)
        {
            Parameter.RequiresNotNull(credentialsVerifier);
            Parameter.RequiresNotNull(progressService);
            Parameter.RequiresNotNull(viewService);

            Parameter.RequiresNotNull(parameters.Device);
            Parameter.RequiresNotNull(parameters.DevicesWithInvalidCredentials);
            
            this.generalUserSettings = generalUserSettings;
            this.credentialsVerifier = credentialsVerifier;
            this.progressService = progressService;
            this.viewService = viewService;

            this.selectedDevice = parameters.Device;
            this.devicesWithInvalidCredentials = parameters.DevicesWithInvalidCredentials;

            // The update-all option starts on only for devices that use secure communication.
            // Later changes to HasInsecureCommunication do not reset it.
            IsUpdatingAllDevices = !selectedDevice.HasInsecureCommunication;

            // The default user name is read here and written back in OnOkAsync, so the last name
            // entered is prefilled next time.
            UserName = generalUserSettings.DefaultUserName;
            RegisterValidators(() => UserName, new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));
            RegisterValidators(() => Password, new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));

            // setting password to empty will execute RegisterValidators() code block for Password
            Password = string.Empty;
        }

        protected override async Task<bool> OnOkAsync()
        {
            Log.Info("ControlEvent - Verify credentials");

            // Saved before verification runs, so the name is kept even when the credentials are
            // rejected or the operation is cancelled.
            generalUserSettings.DefaultUserName = UserName;

            // Any Exception thrown by VerifyAndUpdateCredentialsAsync is shown in the progress
            // dialog with the failed-verification message, because of the AddErrorMessage
            // registration.
            var errorStatus = await progressService.ShowProgressAsync(this, (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.Device_VerifyCredentials;

                model.AddErrorMessage<Exception>(Resources.Device_VerifyCredentials_Failed);

                return VerifyAndUpdateCredentialsAsync(ct);
            });

            if (errorStatus == null)
            {
                // operation was cancelled
                return false;
            }

            // Rejected credentials return false, the same result as cancellation. Device errors
            // return true.
            if (errorStatus.HasInvalidCredentials)
            {
                viewService.ShowMessageBox(this, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                Log.Info("Incorrect credentials entered");

                return false;
            }

            // The checks run in order, so a trust error takes precedence over a communication
            // error. A companion-line device with neither error gets no message box, but it is
            // still logged and returns true.
            if (errorStatus.HasError)
            {
                if (errorStatus.IsTrustError)
                {
                    viewService.ShowMessageBox(this, Resources.Device_OperationResult_TrustError, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (errorStatus.IsCommunicationError)
                {
                    viewService.ShowMessageBox(this, Resources.Device_OperationResult_CommunicationError, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (!errorStatus.IsCompanionLine)
                {
                    viewService.ShowMessageBox(this, Resources.Device_Add_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                Log.Info("Device error occurred");

                return true;
            }

            Log.Info("Credentials verified successfully");

            return true;
        }

        private async Task<ErrorStatusDto> VerifyAndUpdateCredentialsAsync(CancellationToken ct)
        {
            // The same digest flag is used for the selected device and for the bulk update, so all
            // devices get the same authentication mode.
            bool useDigest = !selectedDevice.HasInsecureCommunication;

            var errorStatus = await credentialsVerifier.VerifyAndUpdateCredentialsAsync(selectedDevice, UserName, Password, useDigest, ct);

            // The other devices are updated only after the selected device verified without error.
            // The bulk update's outcome is not inspected, so a failure there does not change the
            // returned errorStatus.
            if (!errorStatus.HasError && IsUpdatingAllDevices)
            {
                await credentialsVerifier.UpdateCredentialsAsync(devicesWithInvalidCredentials, UserName, Password, useDigest, ct);
            }

            return errorStatus;
        }
    }
}

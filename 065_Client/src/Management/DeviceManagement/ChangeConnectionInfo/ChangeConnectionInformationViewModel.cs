/*
 * Edits the address, port, username and password of a single device and reports the device's
 * answer to the user. The constructor creates the password box and registers validators.
 * OnLoadedAsync snapshots the device's current main address, port and username into the original*
 * fields. OnOkAsync compares each field with its snapshot and writes only the changed ones into an
 * edit request built around a clone of the device connection. It sends the request through the
 * progress dialog and lets HandleResult turn the single result into a message box and the dialog's
 * return value. ShowReplaceDeviceDialogResult carries one outcome of that step back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.Net;
using CA.Core.Net;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.CameraConfiguration.Validators;
using Client.Properties;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.ChangeConnectionInfo
{
    internal class ChangeConnectionInformationViewModel : DialogViewModelBase, 
        IChangeConnectionInformationViewModel
    {
        private readonly ManageableDeviceDto device;
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        /// <summary>
        /// The three original* fields are set together in InitializePropertiesAsync and serve as
        /// the baseline for the Update* change checks.
        /// </summary>
        private string originalAddress;
        private string originalPort;
        private string originalUsername;

        public ChangeConnectionInformationViewModel(
            ManageableDeviceDto device,
            IDeviceFacade deviceFacade,
            IProgressService progressService, 
            IViewService viewService)
        {
            this.device = device;
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.viewService = viewService;
            InitializeSecurePasswordBox();
            ConfigureValidators();
        }

        public string Address
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Port
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Username
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool CanApplyChanges
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }
        /// <summary>
        /// Set to true only when the device failed the identity check and the user answered Yes;
        /// the caller reads it after the dialog closes.
        /// </summary>
        public bool ShowReplaceDeviceDialogResult { get; set; }

        public override async Task OnLoadedAsync()
        {
            await InitializePropertiesAsync();
            CanApplyChanges = true;
        }

        protected override async Task<bool> OnOkAsync()
        {
            var hasDataChanged = false;

            // Without an Id and a Version no EntityDto can be built, so the dialog reports failure
            // without contacting the server.
            if (!device.Id.HasValue || !device.Version.HasValue)
            {
                return false;
            }

            // The update methods write into the DeviceConnection produced by Clone(), not into
            // device.DeviceConnection directly. Username and password start as null and stay so
            // unless changed.
            var editDeviceRequestDto =
                new EditDeviceRequestDto(
                    device.ServerId,
                    new WindowsClientApi.Common.EntityDto(device.Id.Value, device.Version.Value),
                    (DeviceConnection) device.DeviceConnection.Clone(),
                    new DeviceCredentialsDto(null, null),
                    false);

            if (!(hasDataChanged |
                UpdateAddress(editDeviceRequestDto) |
                UpdatePort(editDeviceRequestDto) |
                UpdateUsername(editDeviceRequestDto) |
                UpdatePassword(editDeviceRequestDto)))
            {
                // Unlike a failure, an unedited dialog returns true, so nothing is sent.
                return true; // Nothing to change
            }

            IReadOnlyList<EditDeviceResultDto>? result = null;
            var isCanceled = false;

            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                try
                {
                    model.Title = Resources.EditConnectionDialog_ProgressTitle;

                    result = (await deviceFacade.EditDevicesAsync(new[] {editDeviceRequestDto}, ct)).ToList();
                }
                catch (OperationCanceledException)
                {
                    // Only a cancellation requested through the dialog's token counts as canceled.
                    // Any other OperationCanceledException leaves result null, and HandleResult
                    // then shows the generic error.
                    isCanceled = ct.IsCancellationRequested;
                }
            });

            // The && skips HandleResult on cancel, so no message box appears and the dialog
            // returns false.
            return !isCanceled && HandleResult(result);
        }

        private bool HandleResult(IReadOnlyList<EditDeviceResultDto>? result)
        {
            // Exactly one result is expected for the one request. A null list or any other count
            // falls through to the generic error below.
            if (result != null && result.Count == 1)
            {
                var operationResult = result.First().Result;

                switch (operationResult)
                {
                    case DeviceOperationResult.Success:
                    {
                        return true;
                    }
                    // The device at the address is not the one being edited. Answering Yes still
                    // returns true but flags the caller to offer replacing the device.
                    case DeviceOperationResult.IdentityCheckFailed:
                    {
                        var dialogResult = viewService.ShowMessageBox(
                            this,
                            Resources.NotTheSameDeviceDialog_Description,
                            Resources.NotTheSameDeviceDialog_Title,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Error);

                        if (dialogResult == MessageBoxResult.Yes)
                        {
                            ShowReplaceDeviceDialogResult = true;
                            return true;
                        }

                        return false;
                    }
                    case DeviceOperationResult.Unauthorized:
                    {
                        viewService.ShowMessageBox(
                            this,
                            Resources.EditConnectionDialog_WrongUsernameOrPassword,
                            Resources.Unauthorized,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        return false;
                    }
                    case DeviceOperationResult.NoResponse:
                    {
                        viewService.ShowMessageBox(
                            this,
                            Resources.CouldntConnectDialog_Description,
                            Resources.CouldntConnect,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        return false;
                    }
                    case DeviceOperationResult.UntrustedDeviceCertificate:
                    {
                        viewService.ShowMessageBox(
                            this,
                            Resources.UntrustedDeviceCertificate_Message,
                            Resources.UntrustedDeviceCertificate_Title,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        return false;
                    }
                    // Unknown result codes are logged, and the break falls through to the generic
                    // error message.
                    default:
                    {
                        Log.Info($"Unexpected result code: {operationResult}");
                        break;
                    }
                }
                    
            }

            viewService.ShowMessageBox(
                this,
                Resources.InvalidResultsDialog_SomethingWentWrong,
                Resources.Error,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            return false;
        }

        [JetBrains.Annotations.ItemNotNull]
        private async Task<string> GetUsernameAsync()
        {
            // A device without an Id cannot be queried and starts with an empty username.
            if (!TryGetDeviceIdDto(device, out var deviceIdDto))
            {
                return string.Empty;
            }

            try
            {
                var deviceUsernames =
                    await deviceFacade.GetDeviceUsernamesAsync(new[] {deviceIdDto}, CancellationToken.None);

                // Only a single returned entry is trusted, and zero or several entries leave the
                // field empty.
                return deviceUsernames.Count == 1 ? deviceUsernames.First().Username : string.Empty;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get device username. {e}");
                return string.Empty;
            }
        }

        private static bool TryGetDeviceIdDto([NotNull] ManageableDeviceDto manageableDeviceDto,
            [MaybeNullWhen(false)] out WindowsClientApi.Common.IdDto deviceIdDto)
        {
            if (manageableDeviceDto.Id.HasValue)
            {
                deviceIdDto = new WindowsClientApi.Common.IdDto(manageableDeviceDto.ServerId,
                    manageableDeviceDto.Id.Value);
                return true;
            }

            deviceIdDto = null;
            return false;
        }

        private async Task InitializePropertiesAsync()
        {
            originalAddress = Address = device.DeviceConnection.MainAddress;
            // The port is formatted with the invariant culture so that the later string comparison
            // in UpdatePort matches the same text.
            originalPort = Port = device.DeviceConnection.MainPort.ToString(CultureInfo.InvariantCulture);
            originalUsername = Username = await GetUsernameAsync();
        }

        private bool UpdateAddress(EditDeviceRequestDto editDeviceRequestDto)
        {
            // The comparison ignores case, so "Camera.local" against "camera.local" counts as
            // unchanged and the connection keeps its current mode.
            if (string.Equals(Address, originalAddress, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // A plain IP address switches the connection to IP mode and leaves the hostname and
            // protocol alone.
            if (IPAddressHelper.IsIpAddress(Address))
            {
                editDeviceRequestDto.DeviceConnection.IpAddress = Address;
                editDeviceRequestDto.DeviceConnection.CommunicationMode = CommunicationMode.Ip;
                return true;
            }

            // For a URL, an https or http scheme also sets the protocol, while rtsp leaves it as
            // it was. The stored hostname is the cleaned-up address with the scheme removed.
            if (UriHelper.HasScheme(Address, "http", "https", "rtsp"))
            {
                if (UriHelper.HasScheme(Address, "https"))
                {
                    editDeviceRequestDto.DeviceConnection.Protocol = DeviceProtocol.Https;
                }

                if (UriHelper.HasScheme(Address, "http"))
                {
                    editDeviceRequestDto.DeviceConnection.Protocol = DeviceProtocol.Http;
                }

                editDeviceRequestDto.DeviceConnection.Hostname =
                    UriHelper.RemoveProtocol(UriHelper.CleanUpAddress(Address))!;
                editDeviceRequestDto.DeviceConnection.CommunicationMode = CommunicationMode.Hostname;
            }
            else
            {
                // Anything that is neither an IP address nor a URL with one of these schemes is
                // stored unchanged as a hostname.
                editDeviceRequestDto.DeviceConnection.Hostname = Address;
                editDeviceRequestDto.DeviceConnection.CommunicationMode = CommunicationMode.Hostname;
            }
            
            return true;
        }

        private bool UpdatePort(EditDeviceRequestDto editDeviceRequestDto)
        {
            if (Port == originalPort)
            {
                return false;
            }

            var port = ParsePort(Port);
            // Port 443 or a connection already using HTTPS keeps HTTPS; any other port, e.g. 8080,
            // is stored as the HTTP port and switches the protocol to HTTP.
            if (port == 443 || editDeviceRequestDto.DeviceConnection.Protocol == DeviceProtocol.Https)
            {
                editDeviceRequestDto.DeviceConnection.HttpsPort = port;
                editDeviceRequestDto.DeviceConnection.Protocol = DeviceProtocol.Https;
            }
            else
            {
                editDeviceRequestDto.DeviceConnection.HttpPort = port;
                editDeviceRequestDto.DeviceConnection.Protocol = DeviceProtocol.Http;
            }

            return true;
        }

        private static int ParsePort(string text)
        {
            // Empty or non-numeric text gives -1, so "abc" becomes -1 and "8080" becomes 8080.
            return !string.IsNullOrEmpty(text) && int.TryParse(text, out var port) ? port : -1;
        }

        private bool UpdateUsername(EditDeviceRequestDto editDeviceRequestDto)
        {
            if (Username == originalUsername)
            {
                return false;
            }

            editDeviceRequestDto.DeviceCredentialsDto.Username = Username;
            return true;
        }

        private bool UpdatePassword(EditDeviceRequestDto editDeviceRequestDto)
        {
            // The dummy stays visible until the user types a password, so while it shows, the
            // request keeps its null password.
            if (SecurePasswordBoxViewModel.IsShowingDummyPassword)
            {
                return false;
            }

            editDeviceRequestDto.DeviceCredentialsDto.Password = SecurePasswordBoxViewModel.Password;
            return true;
        }

        private void InitializeSecurePasswordBox()
        {
            // Starts with the dummy shown so an untouched password box sends no password change.
            SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword),
                Resources.ValidationRuleMessage_EnterPassword)
            {
                IsShowingDummyPassword = true,
                IsEnabled = true
            };
        }

        private void ConfigureValidators()
        {
            // Validators are registered in the constructor, before any values are loaded. Address
            // carries two rules, a general address check and a rule rejecting a port inside the
            // address, since the port has its own field.
            RegisterValidators(() => Address, () => true, new AddressValidator());
            RegisterValidators(() => Address, () => true, new UriHasNoPortValidationRule(Resources.ValidationRuleMessage_NoPort));
            RegisterValidators(() => Port, () => true, new PortValidator());
#pragma warning disable CA1508
            // Passes false, unlike the multi-device dialog, which passes true when no username was
            // shown at load.
            RegisterValidators(() => Username, () => true, new UserNameValidator(false));
#pragma warning restore CA1508
        }
    }
}

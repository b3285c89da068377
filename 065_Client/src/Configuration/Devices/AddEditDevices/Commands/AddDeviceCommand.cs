/*
 * Adds one device to the current server through a chain of dialogs and a progress view.
 * ExecuteAsync seeds a device DTO and lets the user edit its address and port. Inside the progress
 * view, AcquireCredentialsAsync first tries cached credentials, then keeps asking the user for
 * credentials while the device rejects them. On success, CredentialsResult turns the device's
 * HTTPS and digest support into a required security mode, and AddDeviceAsync sends a one-item add
 * request. Failures are reported through ShowWarning as an error message box, and the progress
 * model is hidden around each modal dialog.
 */
using Client.Configuration.Cameras.SetupWizard.Private;
namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Net.Vapix;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using CA.Core.Text.FormattingTools;
    using Client.Application.Settings;
    using Client.Common;
    using Client.Common.Reconnection;
    using Client.Common.UI.Converters;
    using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.Devices.Obsolete;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Handles the command to trigger an 'add device' event.
    /// </summary>
    public class AddDeviceCommand : ConnectionAwareCommand
    {
        /// <summary>
        /// Only AcquireCredentialsAsync uses this "DeviceDiscovery" logger, for its entry trace;
        /// every other log call in the class goes through the static Log.
        /// </summary>
        private readonly ILog log = Log.Create("DeviceDiscovery");
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        private readonly ICredentialsVerifier credentialsVerifier;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Held as a delegate, so the server is read each time it is invoked (when the command runs
        /// and again inside the progress view) rather than fixed at construction.
        /// </summary>
        private readonly Func<ServerId> serverId;
        private readonly DialogTitleCreator dialogTitleCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDeviceCommand"/> class.
        /// </summary>
        /// <param name="owner">The WPF dialog owner.</param>
        /// <param name="serverId">The current server.</param>
        public AddDeviceCommand(IViewModelBase owner, Func<ServerId> serverId)
            : this(
                ServiceLocator.Get<IGeneralUserSettings>(),
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IReconnectionService>(),
                ServiceLocator.Get<ICommandManagerService>(),
                ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IProgressService>(),
                ServiceLocator.Get<ICredentialsVerifier>(),
                owner,
                serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDeviceCommand"/> class.
        /// </summary>
        /// <param name="generalUserSettings">General user settings.</param>
        /// <param name="viewService">Service to raise view events.</param>
        /// <param name="reconnectionService">Service to reconnect to the server.</param>
        /// <param name="commandManagerService">The parent command manager.</param>
        /// <param name="serverInformationService">Provides information on the server we're connected to.</param>
        /// <param name="deviceFacade">A facade to the device services.</param>
        /// <param name="progressService">The progress service.</param>
        /// <param name="credentialsVerifier">A credentials verifier to verify device credentials.</param>
        /// <param name="owner">The WPF dialog owner.</param>
        /// <param name="serverId">The current server.</param>
        public AddDeviceCommand(
            IGeneralUserSettings generalUserSettings,
            IViewService viewService,
            IReconnectionService reconnectionService,
            ICommandManagerService commandManagerService,
            IServerInformationService serverInformationService,
            IDeviceFacade deviceFacade,
            IProgressService progressService,
            ICredentialsVerifier credentialsVerifier,
            IViewModelBase owner,
            Func<ServerId> serverId)
            : base(viewService, reconnectionService, commandManagerService, owner)
        {
            // Only these two arguments are checked here; the remaining dependencies are stored as
            // passed.
            Parameter.RequiresNotNull(serverInformationService, nameof(serverInformationService));
            Parameter.RequiresNotNull(serverId, nameof(serverId));

            this.generalUserSettings = generalUserSettings;
            this.serverInformationService = serverInformationService;
            this.serverId = serverId;
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.credentialsVerifier = credentialsVerifier;
            this.dialogTitleCreator = new DialogTitleCreator();
        }

        /// <summary>
        /// Starts the add device wizard.
        /// </summary>
        /// <param name="parameter">The command parameter. Unused.</param>
        public override void Execute(object parameter)
        {
            Log.Info("ControlEvent - Add device.");
            // ICommand.Execute is synchronous, so the async flow is started and its task handed to
            // FailOnFaulted instead of being awaited.
            this.ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            // The dialog opens prefilled with port 80, the default administrator user name and
            // password, and the device marked as online.
            var device = new ConfigurableDeviceDto(this.serverId()) { Port = 80, UserName = VapixApi.DefaultAdminUser, Password = VapixApi.DefaultPassword, IsOffline = false };
            // Returns null when the user cancels; otherwise it returns the Device from the
            // dialog's view model, which replaces the seeded instance.
            device = this.OpenAddDeviceDialog(device);
            if (device == null)
            {
                Log.Info("ControlEvent - Add device canceled.");
                return;
            }

            await this.progressService.ShowProgressAsync(this.Owner, async (model, ct) =>
            {
                // Server information is fetched again here so the progress title names the server
                // the device is being added to.
                var info = this.serverInformationService.TryGetServerInformation(this.serverId());
                model.Title = this.dialogTitleCreator.CreateTitle(Properties.Resources.Device_Add_Title, info.Name);

                model.Message = Properties.Resources.Device_VerifyCredentials;
                // This error text covers the verification stage; a second Exception message is
                // registered once the flow moves on to adding.
                model.AddErrorMessage<Exception>(Properties.Resources.Device_VerifyCredentials_Failed);

                var credentialsResult = await this.AcquireCredentialsAsync(device, model, ct);

                // A cancel or failed verification gives IsSuccess false, so nothing is added and
                // no further warning is shown, because AcquireCredentialsAsync has already
                // reported the problem.
                if (credentialsResult.IsSuccess)
                {
                    model.Message = Properties.Resources.Devices_Add;
                    model.AddErrorMessage<Exception>(Properties.Resources.Devices_Add_Failed);

                    // Interface id and MAC address come from the verification response and are
                    // copied onto the device before the add request is built.
                    device.InterfaceId = credentialsResult.InterfaceId;
                    device.MacAddress = credentialsResult.MacAddress;
                    var result = await this.AddDeviceAsync(device, credentialsResult.RequiredSecurityMode, ct);
                    this.ShowWarning(result);
                }
            });
        }

        private async Task<CredentialsResult> AcquireCredentialsAsync(ConfigurableDeviceDto device, IProgressViewModel model, CancellationToken ct)
        {
            log.Trace(FormattableStringFactory.Create("Enter {0}", device.Address));

            Log.Debug("Verify if any cached credentials matches the device");

            // The first attempt always asks for digest, and the response's IsSupportingDigest then
            // fixes useDigest for every later attempt and for the final security mode.
            var response = await this.VerifyCachedCredentialsAsync(device, true, ct);
            var useDigest = response.IsSupportingDigest;

            // The loop ends only when the device accepts the credentials, reports some other
            // error, or the user cancels the credentials dialog.
            while (response.ErrorStatusDto.HasInvalidCredentials)
            {
                Log.Debug("No cached credentials matched the device, ask the user to input credentials");

                // The progress view is hidden so the modal credentials dialog is not covered, and
                // it is shown again after the dialog closes.
                model.Hide();
                // A device without digest support is passed to the dialog as insecure; a null
                // return means the user cancelled.
                device = this.OpenEditCredentialsDialog(device, !useDigest);
                model.Show();

                if (device == null)
                {
                    Log.Info("ControlEvent - Add device canceled.");
                    return CredentialsResult.NoCredentials;
                }

                // An interface id from an earlier response is kept on the device, so the next
                // verification targets the same interface.
                if (response.InterfaceId != null)
                {
                    device.InterfaceId = response.InterfaceId;
                }

                response = await this.VerifyCredentialsAsync(device, useDigest, ct);

                // On another rejection the warning is shown with progress hidden; the next
                // iteration reopens the dialog and shows progress afterwards.
                if (response.ErrorStatusDto.HasInvalidCredentials)
                {
                    model.Hide();
                    this.ShowWarning(Converter.ToDeviceOperationResult(response.ErrorStatusDto));
                }
            }

            // Errors other than invalid credentials end the flow here. For example, an unreachable
            // device skips the loop and arrives here straight from the cached check.
            if (response.ErrorStatusDto.HasError)
            {
                model.Hide();
                this.ShowWarning(Converter.ToDeviceOperationResult(response.ErrorStatusDto));
                model.Show();
                return CredentialsResult.NoCredentials;
            }

            // The HTTPS flag from the last response and the digest choice from the first one
            // together decide the required security mode.
            return CredentialsResult.Create(response.IsHttpsEnabled, useDigest, response.InterfaceId, response.MacAddress);
        }

        private ConfigurableDeviceDto OpenAddDeviceDialog(ConfigurableDeviceDto device)
        {
            var info = this.serverInformationService.TryGetServerInformation(this.serverId());
            var viewModelTitle = this.dialogTitleCreator.CreateTitle(Properties.Resources.DeviceDialogViewModel_Title_Add, info.Name);

            var viewModel = new DeviceAddressAndPortDialogViewModel(AddOrEditMode.Add, device) { Title = viewModelTitle };

            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation; false or null both count as a cancel.
            return this.ViewService.ShowDialog<DeviceAddressAndPortDialog>(this.Owner, viewModel) == true ? viewModel.Device : null;
        }

        private ConfigurableDeviceDto OpenEditCredentialsDialog(ConfigurableDeviceDto device, bool isInsecureDevice)
        {
            // The user name is prefilled from the remembered default, and the password starts
            // empty.
            var viewModel = new DeviceCredentialsDialogViewModel(isInsecureDevice)
            {
                UserName = this.generalUserSettings.DefaultUserName
            };

            if (this.ViewService.ShowDialog<DeviceCredentialsDialog>(this.Owner, viewModel) == true)
            {
                // The same device instance is changed in place and returned, so fields set
                // earlier, such as the address and port, are kept.
                device.UserName = viewModel.UserName;
                device.Password = viewModel.Password;

                // The entered user name becomes the default offered in the next credentials
                // prompt.
                this.generalUserSettings.DefaultUserName = viewModel.UserName;

                return device;
            }

            return null;
        }

        private void ShowWarning(DeviceOperationResult? result)
        {
           // Any result other than Success produces an error message box; on Success nothing is
           // shown.
           if (result != DeviceOperationResult.Success)
            {
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into real characters before the result text is formatted into it.
                string message = StringFormat.CurrentCulture(Regex.Unescape(Properties.Resources.AddDeviceCommand_Add_Failed), DeviceOperationResultToStringConverter.GetText(result.Value, OperationTargetType.Device));
                this.ViewService.ShowMessageBox(this.Owner, message, Properties.Resources.Device_Add_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private Task<VerifiedDeviceDto> VerifyCredentialsAsync(ConfigurableDeviceDto device, bool useDigest, CancellationToken ct)
        {
            var connectionInfo = Converter.ToConnectionInfoDto(device, useDigest);
            // Checks the credentials the user entered, while VerifyCachedCredentialsAsync below
            // asks the verifier to try credentials it already holds.
            return this.credentialsVerifier.VerifyCredentialsAsync(connectionInfo, ct);
        }

        private Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync(ConfigurableDeviceDto device, bool useDigest, CancellationToken ct)
        {
            var connectionInfo = Converter.ToConnectionInfoDto(device, useDigest);
            return this.credentialsVerifier.VerifyCachedCredentialsAsync(connectionInfo, ct);
        }

        private async Task<DeviceOperationResult?> AddDeviceAsync(ConfigurableDeviceDto device, RequiredSecurityMode requiredSecurityMode, CancellationToken ct)
        {
            var requestDto = Converter.ToAddDeviceRequestDto(device, requiredSecurityMode);
            // The facade takes a batch, so the single request is wrapped in a one-element array.
            var results = await this.deviceFacade.AddDevicesAsync(new[] { requestDto }, ct);
            // Single requires exactly one converted result and throws otherwise; a null entry
            // makes this method return null.
            var resultDto = Converter.ToDeviceOperationResultDtos(results).Single();

            return resultDto?.Result;
        }

        /// <summary>
        /// Carries the outcome of credential verification from AcquireCredentialsAsync to the add
        /// step; its values are set only through the constructor.
        /// </summary>
        private class CredentialsResult
        {
            /// <summary>
            /// A shared failure instance: IsSuccess is false, the mode is Insecure, and the id and
            /// MAC address are null.
            /// </summary>
            public static readonly CredentialsResult NoCredentials = new CredentialsResult(false, RequiredSecurityMode.Insecure, null, null);

            private CredentialsResult(bool isSuccess, RequiredSecurityMode requiredSecurityMode, string interfaceId, string macAddress)
            {
                this.IsSuccess = isSuccess;
                this.RequiredSecurityMode = requiredSecurityMode;
                this.InterfaceId = interfaceId;
                this.MacAddress = macAddress;
            }

            public bool IsSuccess { get; private set; }

            public RequiredSecurityMode RequiredSecurityMode { get; private set; }

            public string InterfaceId { get; private set; }

            public string MacAddress { get; private set; }

            public static CredentialsResult Create(bool isHttpsEnabled, bool useDigest, string interfaceId, string macAddress)
            {
                // The two flags map to four modes. For example, HTTPS with digest gives
                // SecureDigest, HTTPS without digest gives SecureBasic, and neither gives
                // Insecure.
                var requiredSecurityMode = isHttpsEnabled
                                                       ? useDigest ? RequiredSecurityMode.SecureDigest : RequiredSecurityMode.SecureBasic
                                                       : useDigest ? RequiredSecurityMode.InsecureDigest : RequiredSecurityMode.Insecure;

                return new CredentialsResult(true, requiredSecurityMode, interfaceId, macAddress);
            }
        }
    }
}

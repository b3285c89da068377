using Client.Configuration.Cameras.SetupWizard.Private;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Net.Vapix;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Converters;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
using ICredentialsVerifier = Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch.ICredentialsVerifier;
using CA.Core.Text.FormattingTools;
using Client.Properties;
using Telvonex.Core.Logging;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    ///     Command used to add aux devices.
    /// </summary>
    public class AddAuxDeviceCommand : CommandBase
    {
        private const int DefaultHttpPort = 80;

        private readonly IDeviceFacade deviceFacade;

        private readonly ICredentialsVerifier credentialsVerifier;

        private readonly IProgressService progressService;

        private readonly Func<ServerId> serverId;

        private readonly IDiscoveredAuxDeviceService discoveredAuxDeviceService;

        private readonly Func<IEnumerable<string>> names;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AddAuxDeviceCommand" />
        ///     class.
        /// </summary>
        public AddAuxDeviceCommand(ViewModelBase owner,
            Func<ServerId> serverId,
            IDiscoveredAuxDeviceService discoveredAuxDeviceService,
            Func<IEnumerable<string>> names)
            : this(
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<ICredentialsVerifier>(),
                ServiceLocator.Get<IProgressService>(),
                owner,
                serverId,
                discoveredAuxDeviceService,
                names)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AddAuxDeviceCommand" /> class.
        /// </summary>
        /// <param name="viewService">The view service.</param>
        /// <param name="deviceFacade">The device facade.</param>
        /// <param name="credentialsVerifier">The credentials verifier.</param>
        /// <param name="progressService">The progress service.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="discoveredAuxDeviceService">The discovered aux device service.</param>
        public AddAuxDeviceCommand(
            IViewService viewService,
            IDeviceFacade deviceFacade,
            ICredentialsVerifier credentialsVerifier,
            IProgressService progressService,
            ViewModelBase owner,
            Func<ServerId> serverId,
            IDiscoveredAuxDeviceService discoveredAuxDeviceService,
            Func<IEnumerable<string>> names)
            : base(viewService, owner)
        {
            // Only serverId is checked here; it is called when the command runs, so a null
            // delegate would fail only then.
            Parameter.RequiresNotNull(serverId);
            this.deviceFacade = deviceFacade;
            this.credentialsVerifier = credentialsVerifier;
            this.progressService = progressService;
            this.serverId = serverId;
            this.discoveredAuxDeviceService = discoveredAuxDeviceService;
            this.names = names;
        }

        /// <summary>
        ///     Occurs when an operation was successful.
        /// </summary>
        public event EventHandler<AuxDevicesOperationResultEventArgs> SuccessfulResults;

        /// <summary>
        ///     Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">
        ///     Data used by the command. If the command does not require data to be passed, this object can
        ///     be set to null.
        /// </param>
        /// <returns>
        ///     True if this command can be executed; otherwise, false.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        ///     Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">
        ///     Data used by the command. If the command does not require data to be passed, this object can
        ///     be set to null.
        /// </param>
        public override void Execute(object parameter)
        {
            Log.Info("ControlEvent - Add device.");

            // Ensure that any exception that occurs during execution will be thrown, otherwise normal exception
            // handling will not work. This is done by using the FailOnFaultedTaskExtensions.
            ExecuteAsync().FailOnFaulted();
        }

        /// <summary>
        ///     Raises the SuccessfulResults event.
        /// </summary>
        /// <param name="e"> Event arguments. </param>
        protected virtual void OnSuccessfulResults(AuxDevicesOperationResultEventArgs e)
        {
            RaiseEvent(SuccessfulResults, e);
        }

        private async Task ExecuteAsync()
        {
            AuxDeviceOperationResult addUnitAuxDeviceResult = null;

            // Starting values for the first dialog: port 80 and the Vapix default admin
            // credentials, with a new all-zero Guid.
            var auxDevice = new AuxDevice(serverId(), null, DefaultHttpPort, null, null, null,
                NetworkStatus.Unknown, MaintenanceStatus.Unknown, false, VapixApi.DefaultAdminUser,
                VapixApi.DefaultPassword, false, null, null, null, new Guid());

            // Loops until the progress step returns a result. A null result means verification
            // failed or the model was not an aux device; that warning is already shown, so the
            // dialog reopens with the previous input and the operator can correct it.
            while (addUnitAuxDeviceResult == null)
            {
                // Feeds the last edited device back in, so a retry keeps what the operator typed.
                // A null return means the dialog was cancelled, which ends the command without a
                // warning.
                auxDevice = OpenAddAuxDeviceDialog(auxDevice);
                if (auxDevice == null)
                    return;

                addUnitAuxDeviceResult = await
                    progressService.ShowProgressAsync<AuxDeviceOperationResult>(Owner, AddAuxDeviceUsingProgressServiceAsync);
            }

            // The add result is only known after the add call; a failure there shows a warning
            // once and does not reopen the dialog.
            if (addUnitAuxDeviceResult.IsSuccessful)
            {
                var results = new AuxDevicesOperationResultEventArgs(addUnitAuxDeviceResult);
                OnSuccessfulResults(results);
                return;
            }

            ShowWarning(addUnitAuxDeviceResult.Result);

            // Local function so it can reach the current auxDevice captured from the loop. It only
            // returns null after showing its own warning, which is what makes the loop retry.
            async Task<AuxDeviceOperationResult> AddAuxDeviceUsingProgressServiceAsync(
                IProgressViewModel model,
                CancellationToken ct)
            {
                model.Title = Resources.AuxiliaryDevices_Add_Title;
                model.Message = Resources.Device_VerifyCredentials;
                // This error text applies to exceptions thrown during verification; it is replaced
                // before the add step so failures there report the add message instead.
                model.AddErrorMessage<Exception>(Resources.Device_VerifyCredentials_Failed);

                VerifiedDeviceDto verifiedDevice = await VerifyDeviceAsync(auxDevice, ct);

                DeviceOperationResult deviceOperationResult = GetDeviceOperationResult(verifiedDevice);
                if (deviceOperationResult != DeviceOperationResult.Success)
                {
                    // Hides the progress view before the warning box, so the message is not shown
                    // behind or together with the progress display.
                    model.Hide();
                    ShowWarning(deviceOperationResult);
                    return null;
                }

                // The interface id comes from verification, so it must be copied over before the
                // request DTO is built from auxDevice.
                auxDevice.InterfaceId = verifiedDevice.InterfaceId;

                var addAuxDeviceDto = Converter.ToAddAuxDeviceRequestDto(auxDevice, RequiredSecurityMode.Encrypted);

                model.Message = Resources.AuxiliaryDevices_Add;
                model.AddErrorMessage<Exception>(Resources.AuxiliaryDevices_Add_Failed);

                AuxDeviceOperationResult addAuxDeviceResult = await AddDeviceAsync(addAuxDeviceDto, ct);

                return addAuxDeviceResult;
            }
        }

        private DeviceOperationResult GetDeviceOperationResult(VerifiedDeviceDto verifiedDevice)
        {
            // A verification error takes priority, so the model check only runs on a device that
            // answered without error.
            if (verifiedDevice.ErrorStatusDto.HasError)
                return Converter.ToDeviceOperationResult(verifiedDevice.ErrorStatusDto);

            // A device that verifies but is not a supported aux model is rejected as
            // DeviceNotSupported rather than added.
            if (!discoveredAuxDeviceService.IsAuxDevice(verifiedDevice.Model))
            {
                return DeviceOperationResult.DeviceNotSupported;
            }

            return DeviceOperationResult.Success;
        }

        private AuxDevice OpenAddAuxDeviceDialog(AuxDevice auxDevice)
        {
            // With no names provider, the dialog gets an empty list of existing names to check
            // against.
            var existingAuxDeviceNames = Enumerable.Empty<string>();
            if (names != null)
                existingAuxDeviceNames = names();

            var viewModel = new AuxDeviceDialogViewModel(
                AddOrEditMode.Add,
                new[] { auxDevice },
                ViewService,
                existingAuxDeviceNames);

            bool? dialogResult = ViewService.ShowDialog<AuxDeviceDialog>(Owner, viewModel);

            // Only an explicit true counts as confirmed; false and null both count as cancel.
            return dialogResult == true ? viewModel.AuxDevice : null;
        }

        private Task<VerifiedDeviceDto> VerifyDeviceAsync(AuxDevice auxDevice, CancellationToken ct)
        {
            // The true flag is passed on to the converter for verification; the add request is
            // built separately with encrypted security mode.
            ConnectionInfoDto connectionInfo = Converter.ToConnectionInfoDto(auxDevice, true);
            return credentialsVerifier.VerifyCredentialsAsync(connectionInfo, ct);
        }

        private async Task<AuxDeviceOperationResult> AddDeviceAsync(AddAuxDeviceRequestDto addAuxDeviceRequest, CancellationToken ct)
        {
            IEnumerable<AddAuxDeviceResultDto> addDeviceResults =
                await deviceFacade.AddAuxDevicesAsync(new[] { addAuxDeviceRequest }, ct);
            // One request is sent, so exactly one result is expected; Single throws if the facade
            // returns none or several.
            return Converter.ToAuxDeviceOperationResult(addDeviceResults.Single());
        }

        private void ShowWarning(DeviceOperationResult? result)
        {
            // Success shows nothing. Otherwise result.Value is read, so a null result here throws
            // InvalidOperationException.
            if (result != DeviceOperationResult.Success)
            {
                string message =
                    StringFormat.CurrentCulture(
                        Regex.Unescape(Resources.AddDeviceCommand_Add_Failed),
                        DeviceOperationResultToStringConverter.GetText(result.Value, OperationTargetType.Device));

                ViewService.ShowMessageBox(Owner, message, Resources.Device_Add_Title,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // Checking for null first keeps raising the event from throwing when no handler is
            // subscribed.
            if (handler != null)
                handler(this, e);
        }
    }
}

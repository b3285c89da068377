/*
 * WPF command that issues new HTTPS certificates to devices whose network status is
 * Error_CommunicationStandardHttpsPinning. CanExecute checks only the device passed as the
 * parameter. Execute starts an async flow that collects every cached device in that state with no
 * maintenance status. The flow then gets the certificate authority passphrase through a connected
 * server that owns one of those devices and, if the user typed a new passphrase, passes it to the
 * missing-passphrase service. It then asks for confirmation and runs the repair job, for all
 * collected devices or just the parameter device, under a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Configuration.Devices.AddEditDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using CA.Core.ApplicationSettings;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.UI.Telemetry;

namespace Client.Management.Certificates.Commands
{
    public class HttpsRepairCommand : ICommand
    {
        private readonly IViewModelBase owner;
        private readonly IDeviceCache deviceCache;
        private readonly ICertificateFacade certificateFacade;
        private readonly IProgressService progressService;
        private readonly IServerInformationService serverInformationService;
        private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
        private readonly IMissingPassphraseService missingPassphraseService;
        private readonly IProductInformation productInformation;

        /// <summary>
        /// Convenience constructor that resolves every dependency from ServiceLocator and then
        /// delegates to the full constructor.
        /// </summary>
        public HttpsRepairCommand(IViewModelBase owner)
            : this(owner,
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IDeviceCache>(),
                ServiceLocator.Get<ICertificateFacade>(),
                ServiceLocator.Get<IProgressService>(),
                ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<ICertificateAuthorityPassphraseHelper>(),
                ServiceLocator.Get<IMissingPassphraseService>(),
                ServiceLocator.Get<IProductInformation>())
        {
        }

        public HttpsRepairCommand(
            IViewModelBase owner,
            IViewService viewService,
            IDeviceCache deviceCache,
            ICertificateFacade certificateFacade,
            IProgressService progressService,
            IServerInformationService serverInformationService,
            ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
            IMissingPassphraseService missingPassphraseService,
            IProductInformation productInformation)
        {
            this.owner = owner;
            ViewService = viewService;
            this.deviceCache = deviceCache;
            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.serverInformationService = serverInformationService;
            this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
            this.missingPassphraseService = missingPassphraseService;
            this.productInformation = productInformation;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on its
            // own input events; the class never raises the event itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        protected IViewService ViewService { get; }

        public bool CanExecute(object parameter)
        {
            // The parameter must be a non-null DeviceViewModel, because it is cast and then
            // dereferenced directly.
            var device = (DeviceViewModel)parameter;

            return device.NetworkStatus == NetworkStatus.Error_CommunicationStandardHttpsPinning;
        }

        public void Execute(object parameter)
        {
            // Execute returns as soon as the async flow starts; a fault in the task is handed to
            // CrashOnFaulted.
            this.ExecuteAsync(parameter).CrashOnFaulted();
        }

        private async Task ExecuteAsync(object parameter)
        {
            Log.Info($"ControlEvent - Issue new HTTPS certificates to untrusted devices.");

            // The whole cache is scanned, not just the parameter device, and devices in any
            // maintenance state are skipped; ToList takes a snapshot so later cache changes do not
            // affect this run.
            var devicesWithCertificateError = deviceCache.Devices.Where(device => device.NetworkStatus == NetworkStatus.Error_CommunicationStandardHttpsPinning
                                                                                  && device.MaintenanceStatus == MaintenanceStatus.None)
                                                      .ToList();

            // With no matching device, the command ends without showing any dialog.
            if (!devicesWithCertificateError.Any())
            {
                return;
            }

            // Each owning server appears once; for example, devices on servers A, A and B give [A,
            // B]. The list is later used to pick the focused server and to update passphrases.
            var deviceServerIds = devicesWithCertificateError.Select(d => d.ServerId).Distinct().AsReadOnly();

            // The passphrase is checked on the first connected server that owns one of these
            // devices. This throws if none is connected.
            var focusedServer = serverInformationService.GetAllConnectionStates().First(state => state.Value == ServerConnectionState.Connected && deviceServerIds.Contains(state.Key)).Key;
            // The boolean is true only when more than one device has the error. The view model
            // serves both the confirmation dialog and the expired-CA message box.
            var viewModel = new HttpsRepairViewModel(productInformation, devicesWithCertificateError.Count > 1);
            // The result type chosen here decides which case of the switch below runs, and its
            // Passphrase is reused for the repair.
            var passphraseResult = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(focusedServer, new PasswordDialogViewModel(), owner);

            switch (passphraseResult.ResultType)
            {
                // An expired certificate authority stops the flow after an error message, and no
                // repair starts.
                case TryGetPassphraseResultType.CertificateAuthorityExpired:
                    ViewService.ShowMessageBoxWithTelemetry(
                        viewModel,
                        Properties.Resources.HttpsRepairCommand_FailedCaExpired,
                        Properties.Resources.HttpsRepairDialog_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.HttpsRepairFailedCaExpired);
                    break;
                // A canceled passphrase prompt ends the command silently.
                case TryGetPassphraseResultType.Canceled:
                    break;
                case TryGetPassphraseResultType.UserAddedPassphrase:
                    // A newly entered passphrase is applied to all owning servers. Only when the
                    // service returns true does control jump to the confirm-and-repair case;
                    // otherwise the command stops.
                    var updatedServers = await missingPassphraseService.HandleMissingPassphraseAsync(owner, deviceServerIds, passphraseResult.Passphrase);
                    if (updatedServers)
                    {
                        goto case TryGetPassphraseResultType.AlreadyExists;
                    }
                    break;

                // These three results, plus a successful UserAddedPassphrase, share the
                // confirm-and-repair path and pass passphraseResult.Passphrase through as it is.
                case TryGetPassphraseResultType.AlreadyExists:
                case TryGetPassphraseResultType.CertificateAuthorityMissing:
                case TryGetPassphraseResultType.UserAddedEmptyPassphrase:

                    // ShowDialog returns a nullable bool, so both false and null (dialog closed)
                    // abort the repair.
                    if (ViewService.ShowDialog<HttpsRepairDialog>(owner, viewModel) != true)
                    {
                        return;
                    }

                    // With AllowOnAllDevices set, every device collected above is repaired.
                    // Otherwise only the parameter device is repaired, taken directly from the
                    // parameter and not from the filtered list.
                    if (viewModel.AllowOnAllDevices)
                    {
                        // Each device becomes an IdDto made of its server id and its device id.
                        var requestedDevices = devicesWithCertificateError.Convert(device => new IdDto(device.ServerId, device.DeviceId.Id));
                        await HttpsRepairAsync(requestedDevices, passphraseResult.Passphrase);
                    }
                    else
                    {
                        var device = (DeviceViewModel)parameter;
                        var requestedDevice = new IdDto(device.ServerId, device.DeviceId.Id);
                        await HttpsRepairAsync(new[] { requestedDevice }, passphraseResult.Passphrase);
                    }
                    break;
                default:
                    // Any other result type is reported through Asserter.FailException and thrown.
                    throw Asserter.FailException($"Unknown passphrase result code {passphraseResult.ResultType}");
            }
        }

        /// <summary>
        /// Runs the repair job inside the progress service, which receives the owner, the work
        /// delegate and a telemetry key. The delegate fills in the progress title and message, and
        /// registers a failure message for any Exception.
        /// </summary>
        private async Task HttpsRepairAsync(IEnumerable<IdDto> requestedDevices, string certificateAuthorityPassphrase)
        {
            await progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.HttpsRepairProgress_Title;
                    model.Message = Properties.Resources.HttpsRepairProgress_Message;
                    model.AddErrorMessage<Exception>(Properties.Resources.HttpsRepairProgress_Failure);
                    // The device sequence is materialized only here, inside the progress delegate,
                    // and the progress service's cancellation token is passed on to the facade.
                    await certificateFacade.StartHttpsRepairRootJobAsync(requestedDevices.ToList(), certificateAuthorityPassphrase, ct);
                },
                UserInteractionTelemetryResources.HttpsRepairExecute);
        }
    }
}

/*
 * Lets the user fall back from HTTPS to HTTP for devices whose secure communication failed, for
 * the clicked device or for every eligible device. ExecuteAsync takes devices with NetworkStatus
 * SecureCommunicationFailed and MaintenanceStatus None from the shared cache, asks for
 * confirmation, and passes the chosen ids to SwitchToHttpAsync. That helper wraps the facade's
 * SwitchToHttpAsync in a progress view with telemetry. CanExecute enables the command only when
 * the clicked device is in that failed-HTTPS state.
 */
namespace Client.Management.Certificates.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;

    using Client.Configuration.Devices.AddEditDevices;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Common.Telemetering;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.Devices;

    public class SwitchFromHttpsToHttpCommand : ICommand
    {
        private readonly IViewModelBase owner;
        private readonly IDeviceCache deviceCache;
        private readonly IDeviceCommunicationFacade deviceCommunicationFacade;
        private readonly IProgressService progressService;

        /// <summary>
        /// Resolves all four services from the ServiceLocator and chains to the explicit
        /// constructor.
        /// </summary>
        public SwitchFromHttpsToHttpCommand(ViewModelBase owner)
            : this(
                   owner,
                   ServiceLocator.Get<IViewService>(),
                   ServiceLocator.Get<IDeviceCache>(),
                   ServiceLocator.Get<IDeviceCommunicationFacade>(),
                   ServiceLocator.Get<IProgressService>())
        {
        }

        public SwitchFromHttpsToHttpCommand(
            ViewModelBase owner,
            IViewService viewService,
            IDeviceCache deviceCache,
            IDeviceCommunicationFacade deviceCommunicationFacade,
            IProgressService progressService)
        {
            this.owner = owner;
            this.ViewService = viewService;
            this.deviceCache = deviceCache;
            this.deviceCommunicationFacade = deviceCommunicationFacade;
            this.progressService = progressService;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged
        {
            // Relies on CommandManager.RequerySuggested, so a change in device status shows up
            // only when WPF next requeries the command.
            add => CommandManager.RequerySuggested += value;

            remove => CommandManager.RequerySuggested -= value;
        }

        protected IViewService ViewService { get; }

        /// <inheritdoc />
        public bool CanExecute(object parameter) => ((DeviceViewModel)parameter).NetworkStatus == NetworkStatus.SecureCommunicationFailed;

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            // Starts the async flow without awaiting it; CrashOnFaulted receives the task so that
            // faults are not silently dropped by the void Execute.
            this.ExecuteAsync(parameter).CrashOnFaulted();
        }

        private async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Allow communication to be lowered to HTTP.");

            // Filters the entire cache rather than only the parameter, and snapshots it with
            // ToList so the dialog flag and the batch request see the same devices.
            var validDevices = this.deviceCache.Devices.Where(device =>
                device.NetworkStatus == NetworkStatus.SecureCommunicationFailed
                && device.MaintenanceStatus == MaintenanceStatus.None).ToList();

            // Nothing to switch when no device is both failed on HTTPS and out of maintenance.
            if (!validDevices.Any())
            {
                return;
            }

            // Passes whether more than one device qualifies; five eligible devices give true, one
            // gives false.
            var switchFromHttpsToHttpViewModel = new SwitchFromHttpsToHttpViewModel(validDevices.Count > 1);
            var dialogResult = this.ViewService.ShowDialog<SwitchFromHttpsToHttpDialog>(this.owner, switchFromHttpsToHttpViewModel);

            // Treats a dialog closed without a result the same as a cancel: null becomes false.
            if (!(dialogResult ?? false))
            {
                return;
            }

            if (switchFromHttpsToHttpViewModel.AllowOnAllDevices)
            {
                // One IdDto per eligible device, keyed by ServerId and DeviceId.Id, sent together
                // in one facade call.
                var allowHttpRequest = validDevices.Convert(device => new WindowsClientApi.Common.IdDto(device.ServerId, device.DeviceId.Id));
                await this.SwitchToHttpAsync(allowHttpRequest);
            }
            else
            {
                // Only the command parameter is switched here, and it must be a DeviceViewModel.
                var device = (DeviceViewModel)parameter;
                var enableHttpRequest = new WindowsClientApi.Common.IdDto(device.ServerId, device.DeviceId.Id);
                await this.SwitchToHttpAsync(new[] { enableHttpRequest });
            }
        }

        /// <summary>
        /// Both branches end here; the list of ids is built when the progress callback runs, and
        /// the progress token is passed on to the facade.
        /// </summary>
        private async Task SwitchToHttpAsync(IEnumerable<WindowsClientApi.Common.IdDto> enableHttpRequests)
        {
            await this.progressService.ShowProgressWithTelemetryAsync(
                this.owner,
                async (model, ct) =>
                {
                    model.Title = Resources.Switch_To_Http_Title;
                    model.Message = Resources.Switch_To_Http;
                    // Sets the text shown for any Exception raised by the facade call.
                    model.AddErrorMessage<Exception>(Resources.Switch_To_Http_Failed);
                    await this.deviceCommunicationFacade.SwitchToHttpAsync(enableHttpRequests.ToList(), ct);
                },
                Client.Common.Telemetering.UserInteractionTelemetryResources.SwitchingToHttp);
        }

    }
}

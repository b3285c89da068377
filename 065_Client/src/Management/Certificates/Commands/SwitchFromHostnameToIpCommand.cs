/*
 * Lets the user override hostname enforcement for devices whose communication has failed, either
 * for the clicked device or for every eligible device at once. Execute starts ExecuteAsync, which
 * reads eligible devices from the shared device cache, asks for confirmation in a dialog, then
 * sends one OverrideEnforceHostnameAsync request through the communication facade while a progress
 * view runs. A device is eligible when its NetworkStatus is FailedCommunication and its
 * MaintenanceStatus is None, while CanExecute checks only the status of the clicked device.
 */
namespace Client.Management.Certificates.Commands
{
    using System;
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

    public class SwitchFromHostnameToIpCommand : ICommand
    {
        private readonly IViewModelBase owner;
        private readonly IDeviceCache deviceCache;
        private readonly IDeviceCommunicationFacade deviceCommunicationFacade;
        private readonly IProgressService progressService;

        /// <summary>
        /// Resolves every dependency from the ServiceLocator; the other constructor takes them
        /// explicitly.
        /// </summary>
        public SwitchFromHostnameToIpCommand(ViewModelBase owner)
            : this(
                   owner,
                   ServiceLocator.Get<IViewService>(),
                   ServiceLocator.Get<IDeviceCache>(),
                   ServiceLocator.Get<IDeviceCommunicationFacade>(),
                   ServiceLocator.Get<IProgressService>())
        {
        }

        public SwitchFromHostnameToIpCommand(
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
            // WPF re-evaluates CanExecute whenever CommandManager raises RequerySuggested, so this
            // command never raises its own change event when device statuses change.
            add => CommandManager.RequerySuggested += value;

            remove => CommandManager.RequerySuggested -= value;
        }

        protected IViewService ViewService { get; }

        /// <inheritdoc />
        public bool CanExecute(object parameter) => ((DeviceViewModel)parameter).NetworkStatus == NetworkStatus.FailedCommunication;

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            // The task is not awaited here but handed to CrashOnFaulted, so faults from
            // ExecuteAsync surface there instead of in the WPF command caller.
            this.ExecuteAsync(parameter).CrashOnFaulted();
        }

        private async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Allow communication to be lowered to HTTP.");

            // Scans the whole cache, not just the clicked device, and takes a ToList snapshot so
            // the count given to the dialog and the later request use the same devices.
            var devices = this.deviceCache.Devices.Where(device =>
                device.NetworkStatus == NetworkStatus.FailedCommunication
                && device.MaintenanceStatus == MaintenanceStatus.None).ToList();

            // With no eligible device, for example when the clicked one has entered maintenance,
            // no dialog is shown.
            if (!devices.Any())
            {
                return;
            }

            // Tells the dialog whether more than one device qualifies: three failed devices give
            // true, a single one gives false.
            var switchFromHostnameToIpDialogViewModel = new SwitchFromHostnameToIpDialogViewModel(devices.Count > 1);
            // The ! applies before ??, so a null result becomes null and then true; closing the
            // dialog without a choice cancels just like false, and only an explicit true
            // continues.
            if (!this.ViewService.ShowDialog<SwitchFromHostnameToIpDialog>(this.owner, switchFromHostnameToIpDialogViewModel) ?? true)
            {
                return;
            }

            if (switchFromHostnameToIpDialogViewModel.AllowOnAllDevices)
            {
                // Builds one IdDto per eligible device from its ServerId and DeviceId.Id; the
                // sequence is turned into a list inside the lambda when the request is sent.
                var switchToIpRequest = devices.Convert(device => new WindowsClientApi.Common.IdDto(device.ServerId, device.DeviceId.Id));

                await this.progressService.ShowProgressWithTelemetryAsync(
                    this.owner,
                    async (model, ct) =>
                    {
                        model.Title = Resources.Switch_To_Ip_Title;
                        model.Message = Resources.Switch_To_Ip;
                        // Sets the text shown if any Exception escapes the facade call below.
                        model.AddErrorMessage<Exception>(Resources.Switch_To_Ip_Failed);
                        await this.deviceCommunicationFacade.OverrideEnforceHostnameAsync(switchToIpRequest.ToList(), ct);
                    },
                    Client.Common.Telemetering.UserInteractionTelemetryResources.SwitchAllToIp);
            }
            else
            {
                // Otherwise only the command parameter is switched, which must be a
                // DeviceViewModel for the cast to succeed.
                var device = (DeviceViewModel)parameter;
                var switchToIpRequest = new WindowsClientApi.Common.IdDto(device.ServerId, device.DeviceId.Id);
                await this.progressService.ShowProgressWithTelemetryAsync(
                    this.owner,
                    async (model, ct) =>
                    {
                        model.Title = Resources.Switch_To_Ip_Title;
                        model.Message = Resources.Switch_To_Ip;
                        model.AddErrorMessage<Exception>(Resources.Switch_To_Ip_Failed);
                        await this.deviceCommunicationFacade.OverrideEnforceHostnameAsync(new[] { switchToIpRequest }, ct);
                    },
                    Client.Common.Telemetering.UserInteractionTelemetryResources.SwitchingToIp);
            }
        }
    }
}

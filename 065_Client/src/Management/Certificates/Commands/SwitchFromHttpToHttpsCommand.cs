/*
 * Lets the user move devices that currently allow HTTP communication over to HTTPS, for the
 * clicked device or for all eligible devices. ExecuteAsync filters the shared device cache for
 * NetworkStatus HttpCommunicationAllowed with no maintenance, confirms the choice in a dialog, and
 * passes the resulting device ids to SwitchToHttpsAsync. That helper runs the facade's
 * SwitchToHttpsAsync inside a progress view with telemetry, so both branches share one request
 * path.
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

    internal class SwitchFromHttpToHttpsCommand : ICommand
    {
        private readonly IViewModelBase owner;
        private readonly IDeviceCache deviceCache;
        private readonly IDeviceCommunicationFacade deviceCommunicationFacade;
        private readonly IProgressService progressService;

        /// <summary>
        /// Pulls the view service, device cache, communication facade and progress service from the
        /// ServiceLocator and forwards them to the full constructor.
        /// </summary>
        public SwitchFromHttpToHttpsCommand(ViewModelBase owner)
            : this(
                   owner,
                   ServiceLocator.Get<IViewService>(),
                   ServiceLocator.Get<IDeviceCache>(),
                   ServiceLocator.Get<IDeviceCommunicationFacade>(),
                   ServiceLocator.Get<IProgressService>())
        {
        }

        public SwitchFromHttpToHttpsCommand(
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
            // Hooks into CommandManager.RequerySuggested, so WPF decides when to query CanExecute
            // again, for example after user input.
            add => CommandManager.RequerySuggested += value;

            remove => CommandManager.RequerySuggested -= value;
        }

        protected IViewService ViewService { get; }

        /// <inheritdoc />
        public bool CanExecute(object parameter) => ((DeviceViewModel)parameter).NetworkStatus == NetworkStatus.HttpCommunicationAllowed;

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            // Fire-and-forget: the returned task goes to CrashOnFaulted instead of being awaited
            // by the WPF command system.
            this.ExecuteAsync(parameter).CrashOnFaulted();
        }

        private async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Allow communication to be upgraded to HTTPS");

            // Eligibility is taken from the whole cache, so the all-devices option can include
            // devices other than the clicked one; ToList fixes the set for the rest of the method.
            var validDevices = this.deviceCache.Devices.Where(device =>
                device.NetworkStatus == NetworkStatus.HttpCommunicationAllowed
                && device.MaintenanceStatus == MaintenanceStatus.None).ToList();

            // An empty list ends the command before any dialog appears.
            if (validDevices.Count < 1)
            {
                return;
            }

            // The constructor flag is true only when at least two devices qualify, for example 2
            // gives true and 1 gives false.
            var switchFromHttpToHttpsViewModel = new SwitchFromHttpToHttpsViewModel(validDevices.Count > 1);
            var dialogResult = this.ViewService.ShowDialog<SwitchFromHttpToHttpsDialog>(this.owner, switchFromHttpToHttpsViewModel);

            // A null dialog result counts as false, so only an explicit confirmation goes on to
            // the switch.
            if (!(dialogResult ?? false))
            {
                return;
            }

            if (switchFromHttpToHttpsViewModel.AllowOnAllDevices)
            {
                // Maps every eligible device to an IdDto of ServerId and DeviceId.Id for a single
                // batched request.
                var allowHttpsRequest = validDevices.Convert(device => new WindowsClientApi.Common.IdDto(device.ServerId, device.DeviceId.Id));
                await this.SwitchToHttpsAsync(allowHttpsRequest);
            }
            else
            {
                // In the single-device case the command parameter is cast to DeviceViewModel and
                // used directly, without checking it against the filtered list.
                var device = (DeviceViewModel)parameter;
                var enableHttpsRequest = new WindowsClientApi.Common.IdDto(device.ServerId, device.DeviceId.Id);
                await this.SwitchToHttpsAsync(new[] { enableHttpsRequest });
            }
        }

        /// <summary>
        /// Shared by both branches; the ids are converted to a list only when the progress callback
        /// runs, and the cancellation token from the progress service is passed on to the facade.
        /// </summary>
        private async Task SwitchToHttpsAsync(IEnumerable<WindowsClientApi.Common.IdDto> enableHttpRequests)
        {
            await this.progressService.ShowProgressWithTelemetryAsync(
                this.owner,
                async (model, ct) =>
                {
                    model.Title = Resources.Switch_To_Https_Title;
                    model.Message = Resources.Switch_To_Https;
                    // Sets the message that is shown when any Exception escapes the facade call.
                    model.AddErrorMessage<Exception>(Resources.Switch_To_Https_Failed);
                    await this.deviceCommunicationFacade.SwitchToHttpsAsync(enableHttpRequests.ToList(), ct);
                },
                Client.Common.Telemetering.UserInteractionTelemetryResources.SwitchingToHttp);
        }

    }
}

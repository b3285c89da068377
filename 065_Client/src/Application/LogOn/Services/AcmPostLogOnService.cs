/*
 * Opens the device search wizard for each newly added server that has no devices yet. The
 * ServerAdded handler starts one independent check per server id. Each check counts devices,
 * either for the whole system or for that server depending on the SystemServer feature. It runs
 * the search command with the main window view model as owner only when the count is zero.
 */
namespace Client.Application.LogOn.Services
{
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using CA.Core.FeatureToggling;
    using Client.Application.ApplicationWindow;
    using Client.Configuration.Devices.AddEditDevices.Commands;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Devices;

    public class AcmPostLogOnService : IPostLogOnService
    {
        private readonly IAcmMainWindowViewModel acmMainWindowViewModel;
        private readonly IServerInformationService serverInformationService;
        private readonly IDeviceFacade deviceFacade;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly Func<DeviceSearchCommandParameters, IDeviceSearchCommand> searchProvider;

        public AcmPostLogOnService(IAcmMainWindowViewModel acmMainWindowViewModel,
                                   IServerInformationService serverInformationService,
                                   IDeviceFacade deviceFacade,
                                   IDevelopmentFeatures developmentFeatures,
                                   Func<DeviceSearchCommandParameters, IDeviceSearchCommand> searchProvider)
        {
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.serverInformationService = serverInformationService;
            this.deviceFacade = deviceFacade;
            this.developmentFeatures = developmentFeatures;
            this.searchProvider = searchProvider;
        }

        /// <summary>
        /// Each call adds one more subscription, so calls should be paired with
        /// StopListeningForServerEvents or an added server is handled more than once.
        /// </summary>
        public void StartListeningForServerEvents()
        {
            this.serverInformationService.ServerAdded += this.HandleServerAdded;
        }

        public void StopListeningForServerEvents()
        {
            this.serverInformationService.ServerAdded -= this.HandleServerAdded;
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                // Started without awaiting, so the handler returns at once; nothing else here
                // observes the returned task.
                this.StartWizardAsync(this.acmMainWindowViewModel, serverId).FailOnFaulted();
            }
        }

        private async Task StartWizardAsync(Telvonex.UI.Mvvm.IViewModelBase owner, ServerId serverId)
        {
            if (await this.ShouldRunDeviceSearchWizardAsync(serverId))
            {
                // The lambda returns the captured serverId, so the wizard is tied to the server
                // that was added.
                var deviceSearchCommandParameters = new DeviceSearchCommandParameters(owner, () => serverId, false);
                var command = this.searchProvider(deviceSearchCommandParameters);
                command.Execute(null);
            }
        }

        private async Task<bool> ShouldRunDeviceSearchWizardAsync(ServerId serverId)
        {
            try
            {
                // With the SystemServer feature the per-server counts are summed, so the wizard
                // opens only when the whole system has no devices. For example, counts 0 and 3 sum
                // to 3 and give false. Otherwise only this server's count is checked.
                var hasZeroDevicesAdded =
                    this.developmentFeatures.SystemServer
                        ? (await this.deviceFacade.GetNumberOfAllDevicesAsync()).Sum() == 0
                        : (await this.deviceFacade.GetNumberOfDevicesAsync((ServerIdDto)serverId)) == 0;

                return hasZeroDevicesAdded;
            }
            catch (CommunicationException e)
            {
                Log.Warn("Could not contact server {0}", e);

                return false;
            }
        }
    }
}

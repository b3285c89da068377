/*
 * Bridges the discovery UI to the device discovery facade. VerifyCredentialsAsync turns a device
 * plus user name and password into connection-info DTOs, using the device's digest support flag,
 * and passes them on with its discovery id. EditCredentials builds a dialog view model for the
 * chosen device through the injected provider and shows it as a CredentialsDialog owned by the
 * calling view model; that dialog's OK step calls VerifyCredentialsAsync in turn.
 */
namespace Client.Discovery.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    internal class CredentialsService : ICredentialsService
    {
        private readonly IDeviceDiscoveryFacade deviceDiscovery;
        private readonly ILog log = Log.Create("DeviceDiscovery");
        private readonly System.Func<IDiscoveredDeviceViewModel, ICredentialsDialogViewModel> credentialsViewModelProvider;
        private readonly IViewService viewService;

        public CredentialsService(IDeviceDiscoveryFacade deviceDiscovery, System.Func<IDiscoveredDeviceViewModel, ICredentialsDialogViewModel> credentialsViewModelProvider, IViewService viewService)
        {
            this.deviceDiscovery = deviceDiscovery;
            this.credentialsViewModelProvider = credentialsViewModelProvider;
            this.viewService = viewService;
        }

        public Task VerifyCredentialsAsync(
            DiscoveredDevice discoveredDevice,
            string userName,
            string password,
            bool validateAllCameras,
            CancellationToken ct)
        {
            // Logs only the address and digest flag, never the user name or password.
            this.log.Trace("Enter {0} useDigest={1}", discoveredDevice.CommunicationAddress, discoveredDevice.SupportsDigest);

            var credentials = discoveredDevice.ToConnectionInfoDtos(userName, password, discoveredDevice.SupportsDigest);
            
            // The facade's task is returned as is; the dialog view model takes the outcome from a
            // VerifyCredentialResultMessage, not from this task.
            return this.deviceDiscovery.VerifyCredentialsAsync(
                credentials,
                discoveredDevice.DiscoveryId,
                validateAllCameras, ct);
        }

        public void EditCredentials(
            IViewModelBase viewModelBase,
            IDiscoveredDeviceViewModel selectedDevice)
        {
            Log.Info("ControlEvent - Edit credentials");

            this.log.Trace("Enter {0} useDigest={1}", selectedDevice.Device.CommunicationAddress, selectedDevice.Device.SupportsDigest);
            // The provider receives the selected device, so the dialog it yields verifies
            // credentials for that device.
            var credentialsViewModel = this.credentialsViewModelProvider.Invoke(selectedDevice);
            this.viewService.ShowDialog<CredentialsDialog>(viewModelBase, credentialsViewModel);
        }
    }
}

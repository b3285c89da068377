/*
 * Sets credentials hosted by a given view model. One call works on a selected discovered device
 * together with the devices needing user setup. The other sets one configurable device from an
 * already verified response and a credentials dialog view model, returns the resulting response
 * and honours cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Dialogs;
using Client.Common.UI.Dialogs.Credentials;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public interface ISetCredentialsService
    {
        Task SetCredentialsAsync(
            IViewModelBase viewModelBase,
            IDiscoveredDeviceViewModel selectedDevice,
            IEnumerable<IDiscoveredDeviceViewModel> devicesNeedsUserSetup);

        Task<DeviceCredentialsResponseDto> SetCredentialAsync(
            IViewModelBase viewModelBase,
            ConfigurableDeviceDto device,
            DeviceCredentialsResponseDto verifiedDevice,
            SetCredentialsDialogViewModel setCredentialsViewModel,
            CancellationToken ct);
    }
}

/*
 * Fetches a device's capabilities through the ONVIF device service and turns them into per-service
 * relative URLs. GetAllCapabilitiesOrNullAsync sends one GetCapabilities request for the All
 * category to the device's base URL joined with a fixed device service path.
 * GetDeviceServiceInformationAsync calls it and hands the result to CapabilitiesConverter. The
 * injected IOnvifService<Device> performs the call and is the class's only state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.DeviceServices;
using Telvonex.Onvif.Common.ServiceCommunication;
using Capabilities = Telvonex.Onvif.Api.Capabilities;

namespace Telvonex.Onvif.Devices.Private
{
    internal class DeviceInformationService : IDeviceInformationService
    {
        /// <summary>
        /// Because this path starts with a slash, joining it to device.BaseUrl replaces any path
        /// the base URL already had.
        /// </summary>
        private static readonly Uri RelativeDeviceServiceUrl = new Uri("/onvif/device_service", UriKind.Relative);

        private readonly IOnvifService<Device> onvifDeviceService;

        public DeviceInformationService(IOnvifService<Device> onvifDeviceService)
        {
            this.onvifDeviceService = onvifDeviceService;
        }

        public async Task<ServiceInformation> GetDeviceServiceInformationAsync(OnvifDevice device, CancellationToken ct)
        {
            Capabilities capabilities = await GetAllCapabilitiesOrNullAsync(device, ct);
            if (capabilities == null)
            {
                // A null response or null Capabilities becomes an exception here, so this method
                // never returns a null ServiceInformation.
                throw new OnvifResponseException("The retrieved device capabilities is null.");
            }

            return CapabilitiesConverter.ToServiceInformation(capabilities);
        }
        
        public async Task<Capabilities> GetAllCapabilitiesOrNullAsync(
            OnvifDevice device,
            CancellationToken ct)
        {
            var request = new GetCapabilitiesRequest(new[] { CapabilityCategory.All });
            var capabilitiesResponse =
                await onvifDeviceService.CallAsync(
                    device,
                    service => {
                        Log.Debug("GetCapabilities {0}", device);
                        return service.GetCapabilities(request);
                    },
                    new Uri(device.BaseUrl, RelativeDeviceServiceUrl),
                    ct);
            return capabilitiesResponse?.Capabilities;
        }
    }
}

/*
 * Internal contract with two async per-device queries, returning ServiceInformation and a
 * Capabilities result.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Devices.Private {
    interface IDeviceInformationService {
        Task<ServiceInformation> GetDeviceServiceInformationAsync(OnvifDevice device, CancellationToken ct);
        Task<Capabilities> GetAllCapabilitiesOrNullAsync(OnvifDevice device, CancellationToken ct);
    }
}

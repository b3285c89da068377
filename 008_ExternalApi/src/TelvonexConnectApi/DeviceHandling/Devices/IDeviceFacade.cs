using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.TelvonexConnectApi.DeviceHandling.Devices.Dtos;
using System.ServiceModel;

namespace ExternalApi.TelvonexConnectApi.DeviceHandling.Devices
{
    /// <summary>
    /// The token is optional and defaults to none.
    /// </summary>
    [ServiceContract]
    public interface IDeviceFacade
    {
        /// <summary>
        /// Gets a list of the connected devices.
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        Task<IReadOnlyList<DeviceDto>> GetDevicesAsync(CancellationToken ct = default);
    }
}

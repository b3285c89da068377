/*
 * Service contract whose single operation returns a device list for the RangeDto given; unlike
 * most facades here, it takes no CancellationToken.
 */
using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.DeviceHandling.Devices
{
    [ServiceContract]
    public interface IDeviceListFacade
    {
        [HttpGet]
        [HttpPost]
        Task<GetDeviceListRspDto> GetDeviceListAsync(RangeDto range);
    }
}

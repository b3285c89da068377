using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface IRuleCapabilitiesFacade
    {
        /// <summary>
        /// With shouldFlushCapabilities the server asks the cameras again instead of answering
        /// from what it holds.
        /// </summary>
        Task<IEnumerable<CameraTriggerCapabilitiesDto>> GetAllCameraTriggerCapabilitiesAsync(ServerIdDto serverId, bool shouldFlushCapabilities, CancellationToken ct);

        Task<IEnumerable<DeviceTriggerCapabilitiesDto>> GetAllDeviceTriggerCapabilitiesAsync(ServerIdDto serverId, bool shouldFlushCapabilities, CancellationToken ct);

        Task<IEnumerable<DeviceActionCapabilitiesDto>> GetAllDeviceActionCapabilitiesAsync(ServerIdDto serverId, CancellationToken ct);
    }
}

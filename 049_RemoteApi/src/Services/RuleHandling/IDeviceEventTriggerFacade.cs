using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using RemoteApi.Common.ServerManagement;

namespace RemoteApi.Services.RuleHandling
{
    [ServiceContract]
    public interface IDeviceEventTriggerFacade
    {
        /// <summary>
        /// When shouldFlushCapabilities is true, capabilities are fetched again instead of reused.
        /// </summary>
        Task<IEnumerable<CameraTriggerCapabilitiesDto>> GetAllTriggerCapabilitiesAsync(ServerIdDto serverId, bool shouldFlushCapabilities, CancellationToken ct);
    }
}

/*
 * Declares a service contract whose one operation returns CameraTriggerCapabilitiesDto items for
 * the server named by serverId, taking a flag and a cancellation token.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.RuleHandling
{
    [ServiceContract]
    public interface IDeviceEventTriggerFacade
    {
        Task<IEnumerable<CameraTriggerCapabilitiesDto>> GetAllTriggerCapabilitiesAsync(ServerIdDto serverId, bool shouldFlushCapabilities, CancellationToken ct);
    }
}

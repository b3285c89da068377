using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Common.VirtualIO
{
    /// <summary>
    /// The virtual input ports that rules use on devices.
    /// </summary>
    [ServiceContract]
    public interface IVirtualIOFacade
    {
        /// <summary>
        /// The virtual input ports in use, by device id, on the server's devices.
        /// </summary>
        Task<IReadOnlyDictionary<int, IList<int>>> GetOccupiedPortsOnAllDevicesAsync(IdDto serverId, CancellationToken ct);
    }
}

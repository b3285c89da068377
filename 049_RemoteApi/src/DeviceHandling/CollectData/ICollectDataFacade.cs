using WindowsClientApi.Common;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.DeviceHandling.CollectData
{
    /// <summary>
    /// The single operation carries OperationContract, so it is the only member exposed over WCF.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface ICollectDataFacade
    {
        [OperationContract]
        Task<IReadOnlyList<CollectDataJobHandleDto>> CreateCollectDataJobAsync(IReadOnlyList<IdDto> devices, string collectPath, CancellationToken ct);

        /// <summary>
        /// Starts a job that collects the request's data from the devices; the client task with the given id
        /// receives what is collected.
        /// </summary>
        [OperationContract]
        Task StartCollectDataJobAsync(IReadOnlyList<IdDto> devices, System.Guid clientTaskId, CollectDataRequestDto request, CancellationToken ct);
    }
}

using System.Collections.Generic;
using System.ServiceModel;
using WindowsClientApi.Common.NodeManagement.Dtos;
using WindowsClientApi.Common.RemoteAsync;

namespace WindowsClientApi.Common.NodeManagement
{
    /// <summary>
    ///     Facade for accessing server/node related services.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface INodeProxyFacade
    {
        /// <summary>
        ///     Gets a list of all known servers.
        ///     Does not include the edge environment, i.e this system.
        /// </summary>
        [OperationContract]
        CancellableTaskDto<IEnumerable<ListNodeDto>> GetNodesAsync();

        /// <summary>
        /// Adding a node returns a response DTO instead of throwing for the result, wrapped in a
        /// CancellableTaskDto.
        /// </summary>
        [OperationContract]
        CancellableTaskDto<AddNodeResponseDto> AddNodeAsync(AddNodeDto addNode);

        /// <summary>
        /// Removal takes a batch of ids; an empty sequence still makes a remote call.
        /// </summary>
        [OperationContract]
        CancellableTaskDto RemoveNodesAsync(IEnumerable<NodeIdDto> nodeIds);
    }
}

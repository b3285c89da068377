/*
 * Declares the asynchronous node operations: listing nodes, adding one, removing several by id,
 * and replacing a node's role set. Each takes a CancellationToken, and UpdateRolesAsync returns a
 * bool.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.NodeManagement.Dtos;

namespace WindowsClientApi.Common.NodeManagement
{
    public interface INodeFacade
    {
        Task<IEnumerable<ListNodeDto>> GetNodesAsync(CancellationToken ct);
        Task<AddNodeResponseDto> AddNodeAsync(AddNodeDto addNode, CancellationToken ct);
        Task RemoveNodesAsync(IEnumerable<NodeIdDto> nodeIds, CancellationToken ct);

        Task<bool> UpdateRolesAsync(NodeIdDto nodeId, HashSet<NodeRoleDto> roles, CancellationToken ct);
    }
}

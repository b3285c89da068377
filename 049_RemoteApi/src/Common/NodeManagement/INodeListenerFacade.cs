/*
 * Callback interface notified when a node is added or removed, or when its roles or status change.
 * Each change callback passes both the new and the old value.
 */
using System.Collections.Generic;
using WindowsClientApi.Common.NodeManagement.Dtos;

namespace WindowsClientApi.Common.NodeManagement
{
    public interface INodeListenerFacade
    {
        void Added(NodeAddedDto node);
        void Removed(NodeIdDto node);
        void ChangedRole(NodeIdDto node, HashSet<NodeRoleDto> newRoles, HashSet<NodeRoleDto> oldRoles);
        void ChangedStatus(NodeIdDto node, NodeStatusDto newNodeStatusDto, NodeStatusDto oldStatusDto);
    }
}

/*
 * Data contract for a node that was added: id, roles, status and address, with no name field.
 * Roles are a HashSet, and all values come from the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    [DataContract]
    public class NodeAddedDto
    {
        /// <summary>
        /// Parameter order is address, status, roles, id, unlike ListNodeDto, which starts with the
        /// id.
        /// </summary>
        public NodeAddedDto(string address, NodeStatusDto nodeStatusDto, HashSet<NodeRoleDto> nodeRoles, NodeIdDto nodeIdDto)
        {
            Address = address;
            NodeStatusDto = nodeStatusDto;
            NodeRoles = nodeRoles;
            NodeIdDto = nodeIdDto;
        }

        [DataMember]
        public NodeIdDto NodeIdDto { get; private set; }

        [DataMember]
        public HashSet<NodeRoleDto> NodeRoles { get; private set; }

        [DataMember]
        public NodeStatusDto NodeStatusDto { get; private set; }

        [DataMember]
        public string Address { get; private set; }

    }
}

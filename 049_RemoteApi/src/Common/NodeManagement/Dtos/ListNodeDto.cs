/*
 * Data contract for one node in a listing: id, name, roles, status and address. Roles are a
 * HashSet, so equal roles appear once.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    [DataContract]
    public class ListNodeDto
    {
        /// <summary>
        /// Address comes before name here, while AddNodeResponseDto takes name first; both are
        /// strings, so the compiler cannot tell them apart.
        /// </summary>
        public ListNodeDto(NodeIdDto nodeIdDto,  HashSet<NodeRoleDto> nodeRoles, NodeStatusDto nodeStatusDto, string address, string name)
        {
            NodeIdDto = nodeIdDto;
            NodeRoles = nodeRoles;
            NodeStatusDto = nodeStatusDto;
            Address = address;
            Name = name;
        }

        [DataMember]
        public NodeIdDto NodeIdDto { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public HashSet<NodeRoleDto> NodeRoles { get; private set; }

        [DataMember]
        public NodeStatusDto NodeStatusDto { get; private set; }

        [DataMember]
        public string Address { get; private set; }
    }
}

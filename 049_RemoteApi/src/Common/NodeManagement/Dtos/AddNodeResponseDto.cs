/*
 * Response to adding a node: its name, address, status, roles and id. Every property has a private
 * setter, so values come only from the constructor or the serializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    [DataContract]
    public class AddNodeResponseDto
    {
        /// <summary>
        /// Parameters run name, address, status, roles, id, which is not the order the properties
        /// are declared in.
        /// </summary>
        public AddNodeResponseDto(string name, string address, NodeStatusDto nodeStatusDto, IEnumerable<NodeRoleDto> nodeRoles, NodeIdDto nodeIdDto)
        {
            Name = name;
            Address = address;
            NodeStatusDto = nodeStatusDto;
            // Roles are kept as the given sequence, not copied into a set, so a lazily built
            // sequence is enumerated only when serialized.
            NodeRoles = nodeRoles;
            NodeIdDto = nodeIdDto;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public NodeIdDto NodeIdDto { get; private set; }

        [DataMember]
        public IEnumerable<NodeRoleDto> NodeRoles { get; private set; }

        [DataMember]
        public NodeStatusDto NodeStatusDto { get; private set; }

        [DataMember]
        public string Address { get; private set; }
    }
}

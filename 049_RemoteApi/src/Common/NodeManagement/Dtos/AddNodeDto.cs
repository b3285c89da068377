/*
 * Request to add a node at an address with a set of roles. The HashSet collapses equal roles.
 * Values can only be set through the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    [DataContract]
    public class AddNodeDto
    {
        public AddNodeDto(HashSet<NodeRoleDto> nodeRoles, string address)
        {
            NodeRoles = nodeRoles;
            Address = address;
        }

        [DataMember]
        public HashSet<NodeRoleDto> NodeRoles { get; private set; }

        [DataMember]
        public string Address { get; private set; }

    }
}

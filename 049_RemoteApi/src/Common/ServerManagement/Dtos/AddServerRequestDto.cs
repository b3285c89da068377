/*
 * Carries the roles, address and credentials for adding a server; they are checked once at
 * construction and are read-only to callers afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Telvonex.Core.Contracts;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    public class AddServerRequestDto
    {
        public AddServerRequestDto(HashSet<ServerRoleDto> serverRoles, string address, string userName, string password)
        {
            // Any is called on serverRoles before any assignment, so a null set throws
            // ArgumentNullException and an empty set fails the Requires check; the password is not
            // checked and may be null or empty.
            Parameter.Requires(serverRoles.Any());
            Parameter.RequiresNotNullOrWhiteSpace(address);
            Parameter.RequiresNotNullOrWhiteSpace(userName);

            ServerRoles = serverRoles;

            Address = address;
            UserName = userName;
            Password = password;
        }

        [DataMember]
        public HashSet<ServerRoleDto> ServerRoles { get; private set; }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Password { get; private set; }

    }
}

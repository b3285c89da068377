/*
 * Carries a server id and an address for editing a server; only the address is checked, so a null
 * serverId is stored as is.
 */
using System.Runtime.Serialization;
using Telvonex.Core.Contracts;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    public class EditServerRequestDto
    {
        public EditServerRequestDto(ServerIdDto serverId, string address)
        {
            Parameter.RequiresNotNullOrWhiteSpace(address);

            ServerId = serverId;
            Address = address;
        }

        [DataMember]
        public ServerIdDto ServerId { get; private set; }

        [DataMember]
        public string Address { get; private set; }
    }
}

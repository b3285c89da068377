/*
 * Server event args that identify a removed server by its ServerIdDto alone; no other server
 * details travel with the event.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is both an event and a dto (serializable).")]
    public class ServerRemovedEventArgsDto : ServerEventArgs
    {
        public ServerRemovedEventArgsDto(ServerIdDto serverIdDto)
        {
            ServerIdDto = serverIdDto;
        }

        [DataMember]
        public ServerIdDto ServerIdDto { get; private set; }
    }
}

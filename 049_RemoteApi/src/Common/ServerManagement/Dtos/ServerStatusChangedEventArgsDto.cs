/*
 * Server event args carrying a server id together with both its new and its old status, so a
 * handler can compare the two without keeping its own copy.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is both an event and a dto (serializable).")]
    public class ServerStatusChangedEventArgsDto : ServerEventArgs
    {
        /// <summary>
        /// The new status comes before the old in the parameter list; swapping the two arguments
        /// still compiles but reverses the reported change.
        /// </summary>
        public ServerStatusChangedEventArgsDto(ServerIdDto serverIdDto, ServerStatusDto newServerStatusDto, ServerStatusDto oldServerStatusDto)
        {
            ServerIdDto = serverIdDto;
            NewServerStatusDto = newServerStatusDto;
            OldServerStatusDto = oldServerStatusDto;
        }

        [DataMember]
        public ServerIdDto ServerIdDto { get; private set; }

        [DataMember]
        public ServerStatusDto NewServerStatusDto { get; private set; }

        [DataMember]
        public ServerStatusDto OldServerStatusDto { get; private set; }
    }
}

/*
 * Server event args pairing a server's id with a URI when its address changes; both are stored as
 * passed, with no null checks, and are read-only to handlers.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is both an event and a dto (serializable).")]
    public class ServerAddressChangedEventArgsDto : ServerEventArgs
    {
        public ServerAddressChangedEventArgsDto(ServerIdDto serverIdDto, Uri uri)
        {
            ServerIdDto = serverIdDto;
            Uri = uri;
        }

        [DataMember]
        public ServerIdDto ServerIdDto { get; private set; }

        [DataMember]
        public Uri Uri { get; private set; }
    }
}

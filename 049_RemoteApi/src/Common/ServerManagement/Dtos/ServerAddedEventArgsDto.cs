/*
 * Server event args carrying the full ListServerDto of a newly added server, so handlers get its
 * id, name, roles, status and URI in one object.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is both an event and a dto (serializable).")]
    public class ServerAddedEventArgsDto : ServerEventArgs
    {
        public ServerAddedEventArgsDto(ListServerDto addedServerDto)
        {
            AddedServerDto = addedServerDto;
        }

        [DataMember]
        public ListServerDto AddedServerDto { get; private set; }
    }
}

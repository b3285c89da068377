/*
 * Carries only a non-nullable integer Id, fixed at construction, next to the server id inherited
 * from Dto.ServerGuid.
 */
#region Import Directives
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    [DataContract]
    public class EntityIdDto : Dto
    {
        public EntityIdDto(int id)
        {
            Id = id;
        }

        [DataMember]
        public int Id { get; private set; }
    }
}

/*
 * Transfer object carrying a non-nullable Id and Version, both fixed by the constructor, with the
 * server id taken from Dto.ServerGuid.
 */
#region Import Directives
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    [DataContract]
    public class EntityDto: Dto
    {
        public EntityDto(int id, int version)
        {
            Id = id;
            Version = version;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public int Version { get; private set; }
    }
}

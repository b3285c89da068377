/*
 * Pairs a Guid Id with an explicitly given server id, instead of using the static Dto.ServerGuid.
 */
#region Import Directives
using System;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    [DataContract]
    public class GuidDto : Dto
    {
        public GuidDto(Guid serverId, Guid id) : base(serverId)
        {
            Id = id;
        }

        [DataMember]
        public Guid Id { get; private set; }
    }
}

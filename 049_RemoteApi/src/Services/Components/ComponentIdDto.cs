using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// A component by its server and its id there.
    /// </summary>
    [DataContract]
    public class ComponentIdDto : Dto
    {
        public ComponentIdDto(Guid serverId, string id)
            : base(serverId)
        {
            Id = id;
        }

        [DataMember]
        public string Id { get; private set; }
    }
}

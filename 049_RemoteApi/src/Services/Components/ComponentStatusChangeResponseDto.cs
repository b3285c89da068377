using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// One server's answer to starting, stopping or removing components: the status of each component, by id.
    /// </summary>
    [DataContract]
    public class ComponentStatusChangeResponseDto : Dto
    {
        public ComponentStatusChangeResponseDto(Guid serverId, IDictionary<string, ComponentStatusDto> results)
            : base(serverId)
        {
            Results = results;
        }

        [DataMember]
        public IDictionary<string, ComponentStatusDto> Results { get; private set; }
    }
}

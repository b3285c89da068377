using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ComponentPermissions.Dtos
{
    /// <summary>
    /// The permissions one component declares for operators and for viewers, shown on the tab <see cref="GroupName"/>.
    /// </summary>
    [DataContract]
    public class ComponentPermissionDto : Dto
    {
        public ComponentPermissionDto(Guid serverId, string componentId, string groupName,
            IReadOnlyList<ComponentPermissionConfigDto> operatorPermissions, IReadOnlyList<ComponentPermissionConfigDto> viewerPermissions)
            : base(serverId)
        {
            ComponentId = componentId;
            GroupName = groupName;
            OperatorPermissions = operatorPermissions;
            ViewerPermissions = viewerPermissions;
        }

        [DataMember]
        public string ComponentId { get; private set; }

        [DataMember]
        public string GroupName { get; private set; }

        [DataMember]
        public IReadOnlyList<ComponentPermissionConfigDto> OperatorPermissions { get; private set; }

        [DataMember]
        public IReadOnlyList<ComponentPermissionConfigDto> ViewerPermissions { get; private set; }
    }
}

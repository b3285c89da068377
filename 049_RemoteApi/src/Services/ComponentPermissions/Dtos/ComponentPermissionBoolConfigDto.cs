using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentPermissions.Dtos
{
    /// <summary>
    /// A component permission that is on or off, and its value for a role that has not set it.
    /// </summary>
    [DataContract]
    public class ComponentPermissionBoolConfigDto : ComponentPermissionConfigDto
    {
        public ComponentPermissionBoolConfigDto(Guid serverId, string permissionId, string name, bool defaultValue)
            : base(serverId, permissionId, name)
        {
            DefaultValue = defaultValue;
        }

        [DataMember]
        public bool DefaultValue { get; private set; }
    }
}

using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ComponentPermissions.Dtos
{
    /// <summary>
    /// One permission a component declares: its id and display name. The kinds of value derive from this.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ComponentPermissionBoolConfigDto))]
    public abstract class ComponentPermissionConfigDto : Dto
    {
        protected ComponentPermissionConfigDto(Guid serverId, string permissionId, string name)
            : base(serverId)
        {
            PermissionId = permissionId;
            Name = name;
        }

        [DataMember]
        public string PermissionId { get; private set; }

        [DataMember]
        public string Name { get; private set; }
    }
}

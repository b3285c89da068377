using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.Component
{
    /// <summary>
    /// A role's value of one permission that a component declares (<see cref="PermissionId"/> of
    /// <see cref="ComponentId"/>). The kinds of value derive from this.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ComponentPrivilegeBoolDto))]
    public abstract class ComponentPrivilegeDto : Dto
    {
        protected ComponentPrivilegeDto(Guid serverId, string componentId, string permissionId)
            : base(serverId)
        {
            ComponentId = componentId;
            PermissionId = permissionId;
        }

        [DataMember]
        public string ComponentId { get; private set; }

        [DataMember]
        public string PermissionId { get; private set; }

        /// <summary>
        /// Whether the value was set since it was read.
        /// </summary>
        public abstract bool AnyChanges { get; }
    }
}

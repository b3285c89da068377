using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.Component
{
    /// <summary>
    /// A component permission that is on or off.
    /// </summary>
    [DataContract]
    public class ComponentPrivilegeBoolDto : ComponentPrivilegeDto
    {
        public ComponentPrivilegeBoolDto(Guid serverId, string componentId, string permissionId, bool value)
            : base(serverId, componentId, permissionId)
        {
            PrivilegeValue = new ChangeAwareDto<bool?>(value);
        }

        [DataMember]
        public ChangeAwareDto<bool?> PrivilegeValue { get; private set; }

        public override bool AnyChanges => PrivilegeValue.ValueChanged;
    }
}

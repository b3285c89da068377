namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for User System Privileges
    /// </summary>
    [DataContract]
    public class SystemPrivilegesDto : Dto
    {
        [DataMember]
        public ChangeAwareDto<bool?> IsDetailedDeviceInfoApiAccessEnabled { get; set; }

        /// <summary>
        /// Check if anything has changed
        /// </summary>
        public bool HasAnyChanges => IsDetailedDeviceInfoApiAccessEnabled.ValueChanged;
    }
}

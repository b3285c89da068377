namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for User Logs Privileges
    /// </summary>
    [DataContract]
    public class LogsPrivilegesDto : Dto
    {
        [DataMember]
        public ChangeAwareDto<bool?> IsLogsPrevented { get; set; }

        /// <summary>
        /// Check if anything has changed
        /// </summary>
        public bool HasAnyChanges => IsLogsPrevented.ValueChanged;
    }
}

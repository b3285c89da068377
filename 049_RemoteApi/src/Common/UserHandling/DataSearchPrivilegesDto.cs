namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for User Data Search Privileges
    /// </summary>
    [DataContract]
    public class DataSearchPrivilegesDto : Dto
    {
        [DataMember]
        public ChangeAwareDto<bool?> IsDataSearchPrevented { get; set; }

        /// <summary>
        /// Check if anything has changed
        /// </summary>
        public bool HasBeenChanged => IsDataSearchPrevented.ValueChanged;
    }
}

namespace WindowsClientApi.Services.RuleHandling
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// The kinds of actions a device can take part in; each flag reads false when unset.
    /// </summary>
    [DataContract]
    public class DeviceActionCapabilitiesDto
    {
        [DataMember]
        public IdDto DeviceId { get; set; }

        [DataMember]
        public bool IsSirenAndLight { get; set; }

        [DataMember]
        public bool IsVirtualIODevice { get; set; }

        [DataMember]
        public bool IsEntryManageDevice { get; set; }

        [DataMember]
        public bool IsMuschaDecoder { get; set; }
    }
}

namespace WindowsClientApi.Services.RuleHandling
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    public class DeviceTriggerCapabilitiesDto
    {
        /// <summary>
        /// CanTriggerOnDeviceEvents reads false when unset.
        /// </summary>
        [DataMember]
        public IdDto DeviceId { get; set; }

        [DataMember]
        public bool CanTriggerOnDeviceEvents { get; set; }

        /// <summary>True for an entry manager (access control) device, whose doors can trigger rules.</summary>
        [DataMember]
        public bool IsEntryManageDevice { get; set; }
    }
}

using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Event source that starts a rule; Undefined is the default value zero, and members must not
    /// be reordered.
    /// </summary>
    [DataContract]
    public enum TriggerType
    {
        [EnumMember]
        Undefined,
        [EnumMember]
        AlwaysActive,
        [EnumMember]
        IO,
        [EnumMember]
        MotionDetection,
        [EnumMember]
        ManualRecording,
        [EnumMember]
        System,
        [EnumMember]
        External,
        [EnumMember]
        Tampering,
        [EnumMember]
        CrossLine,
        [EnumMember]
        DeviceEvent,
        [EnumMember]
        ManualTrigger,
        [EnumMember]
        AccessControlTrigger,
        [EnumMember]
        HttpsTrigger
    }
}

/*
 * Lists the rule trigger kinds for the service contracts. Undefined (0) through
 * ObjectInAreaTrigger (17) carry [EnumMember] and are serialized by name. Each unmarked member
 * further down is set equal to one of them, so it follows that member if the numbering ever
 * shifts.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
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
        HttpsTrigger,
        [EnumMember]
        LiveView,
        [EnumMember]
        ObjectDetection,
        [EnumMember]
        BodyWornActivatedLiveStream,
        [EnumMember]
        ComponentTrigger,
        [EnumMember]
        ObjectInAreaTrigger,

        // The names the newer client code gives the same triggers (not in the contract: a value is sent under the
        // name above).
        StateBased = IO,
        /// <summary>
        /// These five names all hold 2, so Enum.ToString on 2 may return any of them or IO.
        /// </summary>
        IoStateChange = IO,
        /// <summary>
        /// Io and IO differ only in case; both hold 2, so even a case-insensitive Enum.Parse gives
        /// the same value.
        /// </summary>
        Io = IO,
        IOTrigger = IO,
        InputTrigger = IO,
        Motion = MotionDetection,
        StartManualRecording = ManualRecording,
        SystemTrigger = System,
        DeviceEventTrigger = DeviceEvent,
        Manual = ManualTrigger,
        Manual_Trigger = ManualTrigger,
        ManualButtonTrigger = ManualTrigger,
        Button = ManualTrigger,
        ButtonClick = ManualTrigger,
        AccessControl = AccessControlTrigger,
        AccessControlEvent = AccessControlTrigger,
        Https = HttpsTrigger,
        ExternalHttps = HttpsTrigger,
        ExternalHTTPS = HttpsTrigger,
        ExternalHttpsTrigger = HttpsTrigger,
        Counter = CrossLine,
        AnalyticsCrossline = CrossLine,
        BodyWornLive = BodyWornActivatedLiveStream,
        BodyWornLiveTrigger = BodyWornActivatedLiveStream,
        Component = ComponentTrigger,
        /// <summary>
        /// A member added after this line without an initializer would take 16 + 1 = 17, the value
        /// of ObjectInAreaTrigger, so any new member needs an explicit value.
        /// </summary>
        ComponentTriggerGroup = ComponentTrigger
    }
}

using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling
{
    [DataContract]
    public enum RuleType
    {
        /// <summary>
        /// Numbers are fixed explicitly because they are sent over the wire; do not renumber.
        /// </summary>
        [EnumMember] Customizable = 0,
        [EnumMember] PredefinedManualRecording = 1,
        [EnumMember] PredefinedContinuousRecording = 2,
        [EnumMember] PredefinedMotionRecording = 3,
        [EnumMember] PredefinedExternalRecording = 4,
        [EnumMember] FailoverRecording = 5,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        Event = Customizable,
        Manual = PredefinedManualRecording,
        Continuous = PredefinedContinuousRecording,
        Motion = PredefinedMotionRecording,

        // Values the newer client pages use.
        [EnumMember] Simple = 6,
        MotionDetection = PredefinedMotionRecording,
        Failover = FailoverRecording,
        External = PredefinedExternalRecording,
        Rule = Customizable,

        // The timeline's names for the recording rule kinds (not in the contract).
        Alarm = Customizable,
        Scheduled = PredefinedContinuousRecording,
        FailOver = FailoverRecording,
        Object = 7,

        // The older export list's motion detection event type (not in the contract: no value is sent under it).
        MotionDetectionEvent = 8,

        // The type the client shows for a rule it can't place (not in the contract: no value is sent under it).
        Unknown = -1
    }
}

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
        [EnumMember] FailoverRecording = 5
    }
}

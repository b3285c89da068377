/*
 * Lists system event trigger kinds, serialized by member name, from Undefined (0) to
 * RecordingError (9).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    [DataContract]
    public enum SystemEventTrigger
    {
        /// <summary>
        /// Undefined is 0, so an unset value reads as Undefined.
        /// </summary>
        [EnumMember]
        Undefined,
        [EnumMember]
        NoContact,
        [EnumMember]
        DiskFull,
        [EnumMember]
        DiskAccessDenied,
        [EnumMember]
        RecordingVideoError,
        [EnumMember]
        RecordingAudioError,
        [EnumMember]
        Combined,
        [EnumMember]
        CombinedError,
        [EnumMember]
        NetworkError,
        [EnumMember]
        RecordingError,
    }
}

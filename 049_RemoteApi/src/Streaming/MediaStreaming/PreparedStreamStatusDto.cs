/*
 * Status codes for a prepared stream, serialized by member name, from Ok (0) to
 * VideoProfilesInconsistent (10).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public enum PreparedStreamStatusDto
    {
        /// <summary>
        /// Ok is 0, so an unset status reads as success.
        /// </summary>
        [EnumMember] Ok,
        [EnumMember] UnknownError,
        [EnumMember] AuthorizationFailed,
        [EnumMember] RecordingNotFound, 
        [EnumMember] CameraNotFound,
        [EnumMember] CameraDisabled,
        [EnumMember] RequestPending,
        [EnumMember] NoRequestSent,
        [EnumMember] IsInMaintenance,
        [EnumMember] VideoChannelNotLicensed,
        [EnumMember] VideoProfilesInconsistent

    }
}

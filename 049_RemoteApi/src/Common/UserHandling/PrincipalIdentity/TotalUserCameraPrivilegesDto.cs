/*
 * A flat, serializable summary of what an identity may do on a camera, built from plain bools that
 * default to false.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.PrincipalIdentity
{
    [DataContract]
    public class TotalUserCameraPrivilegesDto : Dto
    {
        [DataMember]
        public bool HasLiveAccess { get; set; }

        [DataMember]
        public bool HasPlaybackAccess { get; set; }

        [DataMember]
        public bool HasAudioInAccess { get; set; }

        [DataMember]
        public bool HasAudioOutAccess { get; set; }

        [DataMember]
        public bool HasPtzAccess { get; set; }

        [DataMember]
        public bool HasManualRecordingAccess { get; set; }        

        /// <summary>
        /// IsExportPrevented and IsSnapshotPrevented read the other way round from the Has...
        /// flags: true means the action is prevented, so a fresh instance prevents nothing.
        /// </summary>
        [DataMember]
        public bool IsExportPrevented { get; set; }

        [DataMember]
        public bool HasAccess { get; set; }

        [DataMember]
        public bool IsIncidentReportEnabled { get; set; }

        [DataMember]
        public bool IsSnapshotPrevented { get; set; }

        /// <summary>
        /// Playback limit of the identity, null when playback is not limited.
        /// </summary>
        [DataMember]
        public int? PlaybackTimeLimit { get; set; }
    }
}

using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos
{
    /// <summary>
    /// Playback of a camera's recordings was started or stopped at a position.
    /// </summary>
    [DataContract]
    public class PlaybackAddAuditLogDto : AddAuditLogDto
    {
        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public DateTime Position { get; set; }

        [DataMember]
        public bool WasPlaybackStarted { get; set; }
    }
}

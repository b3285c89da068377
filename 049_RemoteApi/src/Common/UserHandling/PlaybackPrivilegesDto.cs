using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    /// <summary>
    /// Playback limits for an identity; this class carries no DataContract attribute.
    /// </summary>
    public class PlaybackPrivilegesDto : Dto
    {
        [DataMember]
        public ChangeAwareDto<bool?> IsPlaybackLimited { get; set; }

        [DataMember]
        public ChangeAwareDto<int?> PlaybackLimit { get; set; }

        [DataMember]
        public ChangeAwareDto<bool?> IsExportPrevented { get; set; }

        [DataMember]
        public ChangeAwareDto<bool?> IsIncidentReportEnabled { get; set; }

        /// <summary>
        /// IsExportPrevented is not part of the change check, so editing only that flag reports no
        /// changes.
        /// </summary>
        public bool HasAnyChanges => IsPlaybackLimited.ValueChanged || PlaybackLimit.ValueChanged;
    }
}

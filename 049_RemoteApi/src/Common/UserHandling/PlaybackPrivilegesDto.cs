using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    /// <summary>
    /// Playback limits for an identity.
    /// </summary>
    [DataContract]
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
        /// True when any of the playback settings has changed.
        /// </summary>
        public bool HasAnyChanges => IsPlaybackLimited.ValueChanged || PlaybackLimit.ValueChanged || IsExportPrevented.ValueChanged || IsIncidentReportEnabled.ValueChanged;
    }
}

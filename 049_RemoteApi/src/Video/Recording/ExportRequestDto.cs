namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Streaming.MediaStreaming;

    /// <summary>
    /// One recording (or, without End, one snapshot) of one camera to export, with what goes along with it:
    /// notes, metadata, the events, recordings and icons of its timeline, audio, overlays, redaction and format.
    /// </summary>
    [DataContract]
    public class ExportRequestDto : Dto
    {
        public ExportRequestDto(
            Guid serverId,
            int cameraId,
            DateTime start,
            DateTime? end,
            QualityLevel? qualityLevel,
            IList<QualityLevel> qualityLevels,
            RuleType ruleType,
            string notes,
            string exportMetadataJson,
            ExportRequestRecordingDto mainRecording,
            IReadOnlyList<ExportRequestRecordingDto> otherRecordings,
            IReadOnlyList<ExportRequestEventDto> otherEvents,
            IReadOnlyList<ExportRequestTimelineIconDto> icons,
            bool isAudioEnabled,
            bool showOverlays,
            AudioTrackDto audioTrackDto,
            VideoRedactionConfigurationDto videoRedactionConfigurationDto,
            int transcodingVideoEncodingFormat,
            MediaContainerFormatDto mediaContainerFormatDto,
            string exportShowcaseName,
            byte[] exportShowcaseSnapshot,
            DateTime? extendedStart,
            DateTime? extendedEnd)
            : base(serverId)
        {
            this.CameraId = cameraId;
            this.Start = start;
            this.End = end;
            this.QualityLevel = qualityLevel;
            this.QualityLevels = qualityLevels;
            this.RuleType = ruleType;
            this.Notes = notes;
            this.ExportMetadata = exportMetadataJson;
            this.Recording = mainRecording;
            this.Recordings = otherRecordings;
            this.Events = otherEvents;
            this.Icons = icons;
            this.IsAudioEnabled = isAudioEnabled;
            this.ShowOverlays = showOverlays;
            this.AudioTrackDto = audioTrackDto;
            this.VideoRedactionConfiguration = videoRedactionConfigurationDto;
            this.TranscodingVideoEncodingFormat = transcodingVideoEncodingFormat;
            this.MediaContainerFormat = mediaContainerFormatDto;
            this.EntityName = exportShowcaseName;
            this.Snapshot = exportShowcaseSnapshot;
            this.ExtendedStart = extendedStart;
            this.ExtendedEnd = extendedEnd;
        }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime? End { get; set; }

        [DataMember]
        public QualityLevel? QualityLevel { get; set; }

        [DataMember]
        public IList<QualityLevel> QualityLevels { get; set; }

        [DataMember]
        public RuleType RuleType { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string ExportMetadata { get; set; }

        [DataMember]
        public ExportRequestRecordingDto Recording { get; set; }

        [DataMember]
        public IReadOnlyList<ExportRequestRecordingDto> Recordings { get; set; }

        [DataMember]
        public IReadOnlyList<ExportRequestEventDto> Events { get; set; }

        [DataMember]
        public IReadOnlyList<ExportRequestTimelineIconDto> Icons { get; set; }

        [DataMember]
        public bool IsAudioEnabled { get; set; }

        [DataMember]
        public bool ShowOverlays { get; set; }

        [DataMember]
        public AudioTrackDto AudioTrackDto { get; set; }

        [DataMember]
        public VideoRedactionConfigurationDto VideoRedactionConfiguration { get; set; }

        [DataMember]
        public int TranscodingVideoEncodingFormat { get; set; }

        [DataMember]
        public MediaContainerFormatDto MediaContainerFormat { get; set; }

        [DataMember]
        public string EntityName { get; set; }

        [DataMember]
        public byte[] Snapshot { get; set; }

        [DataMember]
        public DateTime? ExtendedStart { get; set; }

        [DataMember]
        public DateTime? ExtendedEnd { get; set; }
    }
}

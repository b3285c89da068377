namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Services.EventCategories;

    /// <summary>
    /// One timeline icon an export covers (a bookmark or body worn metadata, by IconType) and what it shows.
    /// </summary>
    [DataContract]
    public class ExportRequestTimelineIconDto
    {
        public ExportRequestTimelineIconDto(DateTime position, string iconType)
        {
            this.Position = position;
            this.IconType = iconType;
        }

        [DataMember]
        public DateTime Position { get; set; }

        [DataMember]
        public string IconType { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public bool IsRecordingLocked { get; set; }

        [DataMember]
        public string ActivationType { get; set; }

        [DataMember]
        public string GpsCoordinatesOn { get; set; }

        [DataMember]
        public string GpsCoordinatesOff { get; set; }

        [DataMember]
        public IReadOnlyList<EventCategoryDto> EventCategories { get; set; }

        [DataMember]
        public string AuditTrail { get; set; }
    }
}

namespace WindowsClientApi.VideoSourceHandling.Bodyworn
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.EventCategories;

    /// <summary>
    /// The metadata a body worn camera recorded for one activation: when and how it was activated, by whom, where,
    /// its event type (RecordedEventTypeDto.Id) and categories, its audit trail and bookmarks.
    /// </summary>
    [DataContract]
    public class BodyWornMetadataInfoDto : Dto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public int SequenceId { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public DateTime ActivationTime { get; set; }

        [DataMember]
        public string ActivationType { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string CoordinatesOn { get; set; }

        [DataMember]
        public string CoordinatesOff { get; set; }

        [DataMember]
        public IReadOnlyList<EventCategoryDto> EventCategories { get; set; }

        [DataMember]
        public string AuditTrail { get; set; }

        [DataMember]
        public IList<DateTime> Bookmarks { get; set; }
    }
}

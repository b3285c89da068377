namespace WindowsClientApi.VideoSourceHandling.Events
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Services.EventCategories;

    /// <summary>
    /// A recorded event that lasts (start to end), with what triggered it, its event categories, GPS coordinates and
    /// description; IsHidden when it is not shown on the timeline.
    /// </summary>
    [DataContract]
    public class RecordedDurationEventDto : RecordedEventDto
    {
        [DataMember]
        public DateTime? End { get; set; }

        [DataMember]
        public string TriggerType { get; set; }

        [DataMember]
        public IReadOnlyList<EventCategoryDto> EventCategories { get; set; }

        [DataMember]
        public string CoordinatesOn { get; set; }

        [DataMember]
        public string CoordinatesOff { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }
    }
}

namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Services.EventCategories;
    using WindowsClientApi.VideoSourceHandling.Events;

    /// <summary>
    /// One recorded event an export covers, as shown on the export's timeline.
    /// </summary>
    [DataContract]
    public class ExportRequestEventDto
    {
        public ExportRequestEventDto(DateTime start, DateTime end, RecordedEventTypeDto recordedEventType, string triggerType, IReadOnlyList<EventCategoryDto> eventCategories, string coordinatesOn, string coordinatesOff, string description)
        {
            this.Start = start;
            this.End = end;
            this.RecordedEventType = recordedEventType;
            this.TriggerType = triggerType;
            this.EventCategories = eventCategories;
            this.CoordinatesOn = coordinatesOn;
            this.CoordinatesOff = coordinatesOff;
            this.Description = description;
        }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public RecordedEventTypeDto RecordedEventType { get; set; }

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
    }
}

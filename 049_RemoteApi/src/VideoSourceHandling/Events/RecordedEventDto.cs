namespace WindowsClientApi.VideoSourceHandling.Events
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// One recorded event of a camera: its id, camera, event type (RecordedEventTypeDto.Id) and start.
    /// </summary>
    [DataContract]
    [KnownType(typeof(RecordedDurationEventDto))]
    public class RecordedEventDto : Dto
    {
        [DataMember]
        public IdDto Id { get; set; }

        [DataMember]
        public IdDto CameraId { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public DateTime? Start { get; set; }
    }
}

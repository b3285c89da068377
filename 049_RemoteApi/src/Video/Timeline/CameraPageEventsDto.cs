/*
 * Groups one camera's timeline events within a PageDto. The constructor starts Events empty, while
 * deserialization takes the collection from the payload.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Timeline
{
    [DataContract]
    public class CameraPageEventsDto : Dto
    {
        public CameraPageEventsDto()
        {
            Events = new Collection<PageEventDto>();
        }

        [DataMember]
        public IdDto CameraId { get; set; }

        [DataMember]
        public Collection<PageEventDto> Events { get; set; }
    }
}

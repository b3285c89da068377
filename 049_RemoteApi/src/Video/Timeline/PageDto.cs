/*
 * One timeline page, made up of per-camera event groups plus optional NextEvent and PreviousEvent
 * times that may be null. Its constructor starts the group collection empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Timeline
{
    [DataContract]
    public class PageDto : Dto
    {
        public PageDto()
        {
            CameraEvents = new Collection<CameraPageEventsDto>();
        }

        [DataMember]
        public Collection<CameraPageEventsDto> CameraEvents { get; set; }

        [DataMember]
        public DateTime? NextEvent { get; set; }

        [DataMember]
        public DateTime? PreviousEvent { get; set; }
    }
}

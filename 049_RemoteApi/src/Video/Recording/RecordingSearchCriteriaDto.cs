/*
 * Search request for one camera's recordings on a given server, bounded by an optional start and
 * end time. The server id goes to the Dto base, and all values are fixed at construction. Nothing
 * here checks that StartTime comes before EndTime.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class RecordingSearchCriteriaDto : Dto
    {
        [DataMember]
        public DateTime? StartTime { get; private set; }

        [DataMember]
        public DateTime? EndTime { get; private set; }

        [DataMember]
        public int CameraId { get; private set; }

        public RecordingSearchCriteriaDto(Guid serverId, DateTime? startTime, DateTime? endTime, int cameraId) : base(serverId)
        {
            StartTime = startTime;
            EndTime = endTime;
            CameraId = cameraId;
        }
    }
}

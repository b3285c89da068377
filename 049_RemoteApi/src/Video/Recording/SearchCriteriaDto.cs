/*
 * Criteria for a recording search over one or more cameras within a time range.
 */
namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Telvonex.Core.Contracts;

    using WindowsClientApi.Common;

    [DataContract]
    public class SearchCriteriaDto
    {
        public SearchCriteriaDto(IReadOnlyList<IdDto> cameras, DateTime startTime, DateTime endTime)
        {
            // The checks run before any property is set: cameras must be non-null and non-empty,
            // and both times must have Kind Utc, so DateTime.Now (Kind Local) fails while
            // DateTime.UtcNow passes.
            Parameter.RequiresNotNull(cameras);
            Parameter.Requires(cameras.Any());
            Parameter.Requires(startTime.Kind == DateTimeKind.Utc);
            Parameter.Requires(endTime.Kind == DateTimeKind.Utc);
            this.Cameras = cameras;
            this.StartTime = startTime;
            this.EndTime = endTime;
        }

        [DataMember]
        public IReadOnlyList<IdDto> Cameras { get; private set; }

        /// <summary>
        /// UTC time
        /// </summary>
        [DataMember]
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// UTC time
        /// </summary>
        [DataMember]
        public DateTime EndTime { get; private set; }
    }
}

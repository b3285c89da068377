namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.LongRunning;

    /// <summary>
    /// A job as the server lists it.
    /// </summary>
    [DataContract]
    public class JobDto : Dto
    {
        [DataMember]
        public Guid JobId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public DateTime AddedTime { get; set; }

        [DataMember]
        public JobOwnerDto Owner { get; set; }

        /// <summary>
        /// The client tasks the job waits for.
        /// </summary>
        [DataMember]
        public IReadOnlyList<Guid> ClientTaskIds { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        [DataMember]
        public double Progress { get; set; }

        [DataMember]
        public JobStatus Status { get; set; }

        [DataMember]
        public DateTime? StartTime { get; set; }
    }
}

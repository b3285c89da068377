namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Server event: a job's progress, message or state changed (the jobs generation of
    /// LongRunning.JobProgressEventArgs).
    /// </summary>
    [DataContract]
    public class JobProgressEventArgs : ServerEventArgs
    {
        [DataMember]
        public Guid JobId { get; set; }

        [DataMember]
        public double Progress { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public JobStatus Status { get; set; }

        [DataMember]
        public DateTime? StartTime { get; set; }
    }
}

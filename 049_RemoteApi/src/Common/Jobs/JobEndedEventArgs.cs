namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Server event: a job ended, with its result.
    /// </summary>
    [DataContract]
    public class JobEndedEventArgs : ServerEventArgs
    {
        [DataMember]
        public JobResultDto JobResult { get; set; }

        [DataMember]
        public JobStatus Status { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public double Progress { get; set; }
    }
}

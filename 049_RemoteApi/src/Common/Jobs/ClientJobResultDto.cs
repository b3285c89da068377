namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// What a client task reports to the server that waits for it: progress, a message, or (IsComplete) its result,
    /// its failure or its cancellation.
    /// </summary>
    [DataContract]
    public class ClientJobResultDto : Dto
    {
        public ClientJobResultDto(Guid serverId, Guid taskId) : base(serverId)
        {
            TaskId = taskId;
        }

        [DataMember]
        public Guid TaskId { get; private set; }

        [DataMember]
        public double? Progress { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public ClientTaskResultDto Result { get; set; }

        [DataMember]
        public bool IsComplete { get; set; }

        [DataMember]
        public bool IsCancelled { get; set; }

        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string ExceptionMessage { get; set; }
    }
}

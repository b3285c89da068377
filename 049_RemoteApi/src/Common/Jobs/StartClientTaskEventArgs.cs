namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Server event: a job hands its parameter to the client task it waits for.
    /// </summary>
    [DataContract]
    public class StartClientTaskEventArgs : ServerEventArgs
    {
        [DataMember]
        public Guid TaskId { get; set; }

        [DataMember]
        public JobParameterDto Parameter { get; set; }
    }
}

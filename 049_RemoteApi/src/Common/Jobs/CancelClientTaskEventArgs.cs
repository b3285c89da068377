namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Server event: the job no longer waits for the client task.
    /// </summary>
    [DataContract]
    public class CancelClientTaskEventArgs : ServerEventArgs
    {
        [DataMember]
        public Guid TaskId { get; set; }
    }
}

namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.LongRunning;

    /// <summary>
    /// Server event: a job was added.
    /// </summary>
    [DataContract]
    public class JobAddedEventArgs : ServerEventArgs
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

        [DataMember]
        public IReadOnlyList<Guid> ClientTaskIds { get; set; }
    }
}

namespace WindowsClientApi.Video.EventSearch
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// One transaction event found by a search: when, its type, id, salesperson and source, and the server's name.
    /// </summary>
    [DataContract]
    public class EventSearchPartialResultDto : Dto
    {
        [DataMember]
        public DateTime OccurrenceUtc { get; set; }

        [DataMember]
        public string TransactionType { get; set; }

        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public string TransactionSalesperson { get; set; }

        [DataMember]
        public string TransactionSourceName { get; set; }

        [DataMember]
        public string ServerName { get; set; }
    }
}

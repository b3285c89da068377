namespace CA.Core.ServiceControlCommunication.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The database upgrade steps the server reports in one message.
    /// </summary>
    [DataContract]
    public class DatabaseUpgradeStatusEvents : ServerStatusEvent
    {
        [DataMember]
        public DatabaseUpgradeStatusEvent[] Events { get; set; }
    }
}

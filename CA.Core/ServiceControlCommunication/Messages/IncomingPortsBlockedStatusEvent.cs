namespace CA.Core.ServiceControlCommunication.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The server found these incoming ports blocked (firewall).
    /// </summary>
    [DataContract]
    public class IncomingPortsBlockedStatusEvent : ServerStatusEvent
    {
        [DataMember]
        public int[] Ports { get; set; }
    }
}

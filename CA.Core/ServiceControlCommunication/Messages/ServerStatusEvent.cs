namespace CA.Core.ServiceControlCommunication.Messages
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A status message the server sends to the service control programs over UDP (one datagram, JSON with a
    /// type hint); the receiver gives back the derived type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DatabaseUpgradeStatusEvents))]
    [KnownType(typeof(IncomingPortsBlockedStatusEvent))]
    [KnownType(typeof(ServerCertificateValidationEvent))]
    public abstract class ServerStatusEvent
    {
        [DataMember]
        public DateTime TimestampUtc { get; set; }
    }
}

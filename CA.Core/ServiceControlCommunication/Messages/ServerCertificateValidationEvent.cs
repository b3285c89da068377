namespace CA.Core.ServiceControlCommunication.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The state of the server certificate and the seconds until it expires.
    /// </summary>
    [DataContract]
    public class ServerCertificateValidationEvent : ServerStatusEvent
    {
        [DataMember]
        public string CertificateSubjectName { get; set; }

        [DataMember]
        public double ExpiresInSeconds { get; set; }

        [DataMember]
        public ServerCertificateValidityState ServerCertificateValidityState { get; set; }
    }
}

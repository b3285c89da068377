/*
 * Immutable event data describing a server certificate: its subject name, how long until it
 * expires, and its validity state as received from the status message contract. All values are set
 * once in the constructor.
 */
namespace ServiceControl.Components.StatusReceiving
{
    using CA.Core.ServiceControlCommunication.Messages;
    using System;
    
    public class ServerCertificateValidationEventArgs : EventArgs
    {
        public ServerCertificateValidationEventArgs(string certificateSubjectName, TimeSpan expiresIn, ServerCertificateValidityState serverCertificateValidityState)
        {
            CertificateSubjectName = certificateSubjectName;
            ExpiresIn = expiresIn;
            ServerCertificateValidityState = serverCertificateValidityState;
        }

        public string CertificateSubjectName { get; }

        public TimeSpan ExpiresIn { get;  }

        public ServerCertificateValidityState ServerCertificateValidityState { get; }
    }
}

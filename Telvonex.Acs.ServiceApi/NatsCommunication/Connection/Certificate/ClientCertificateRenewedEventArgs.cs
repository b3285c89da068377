using System;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate
{
    public class ClientCertificateRenewedEventArgs : EventArgs
    {
        public ClientCertificateRenewedEventArgs(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; }
    }
}

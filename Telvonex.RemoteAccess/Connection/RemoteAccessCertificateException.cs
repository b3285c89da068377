using System;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// No device certificate is known for a remote server.
    /// </summary>
    public class RemoteAccessCertificateException : Exception
    {
        public RemoteAccessCertificateException(string message)
            : base(message)
        {
        }
    }
}

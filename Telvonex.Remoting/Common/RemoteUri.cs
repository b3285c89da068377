using System;
using System.Net;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Address of a remote server together with the credentials and the certificate check used to call it.
    /// </summary>
    public class RemoteUri : Uri
    {
        /// <summary>
        /// Scheme of a uri that names a server by id (see <see cref="Id"/>).
        /// </summary>
        public const string IdScheme = "id";

        public RemoteUri(Uri uri, NetworkCredential credentials, CustomCertificateValidator customCertificateValidator)
            : base(uri.AbsoluteUri)
        {
            Credentials = credentials;
            CustomCertificateValidator = customCertificateValidator;
        }

        public RemoteUri(Id id)
            : base(IdScheme + "://" + Uri.EscapeDataString(id.Value) + "/")
        {
            ServerId = id;
        }

        public NetworkCredential Credentials { get; }

        public CustomCertificateValidator CustomCertificateValidator { get; }

        /// <summary>
        /// The server id when this uri names a server by id, else null.
        /// </summary>
        public Id ServerId { get; }
    }
}

using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CA.Core.RemoteAccess.RemoteStorage
{
    /// <summary>
    /// What the remote storage holds for a client: its client certificate and the servers of its account.
    /// </summary>
    public class ClientData
    {
        public ClientData(X509Certificate2 clientCertificate, ISet<RemoteStorageServerInfo> serverInfos)
        {
            ClientCertificate = clientCertificate;
            ServerInfos = serverInfos;
        }

        public X509Certificate2 ClientCertificate { get; }

        public ISet<RemoteStorageServerInfo> ServerInfos { get; }
    }
}

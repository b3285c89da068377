namespace CA.Core.RemoteAccess.RemoteStorage
{
    /// <summary>
    /// One server registered with the MyTelvonex account: its relay id (serial number), port, name, server id and
    /// the fingerprint of its certificate.
    /// </summary>
    public class RemoteStorageServerInfo
    {
        public RemoteStorageServerInfo(string id, int port, string friendlyName, string serverId, string certificateFingerprint)
        {
            Id = id;
            Port = port;
            FriendlyName = friendlyName;
            ServerId = serverId;
            CertificateFingerprint = certificateFingerprint;
        }

        public string Id { get; }

        public int Port { get; }

        public string FriendlyName { get; }

        public string ServerId { get; }

        public string CertificateFingerprint { get; }
    }
}

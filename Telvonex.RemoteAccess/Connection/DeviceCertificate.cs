namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// The certificate a remote server is known by: its fingerprint, as the remote storage holds it.
    /// </summary>
    public class DeviceCertificate
    {
        public DeviceCertificate(string fingerprint)
        {
            Fingerprint = fingerprint;
        }

        public string Fingerprint { get; }
    }
}

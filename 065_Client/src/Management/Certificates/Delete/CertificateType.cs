/*
 * Six certificate categories, including externally installed and combined client-server kinds.
 */
namespace Client.Management.Certificates.Delete
{
    public enum CertificateType
    {
        Client,
        Server,
        ExternallyInstalledCS,
        CA,
        ExternallyInstalledCA,
        ClientServer,
    }
}

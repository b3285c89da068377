/*
 * Nine certificate categories, including self-signed, intermediate and Unknown.
 */
namespace Client.Management.Certificates.Inventory
{
    public enum CertificateType
    {
        Client,
        Server,
        ExternallyInstalledCS,
        CA,
        ExternallyInstalledCA,
        ClientServer,
        SelfSigned,
        Intermediate,
        Unknown,
    }
}

/*
 * Choices for the EAP identity: none, domain name, MAC address, or user-defined.
 */
namespace Client.Management.Certificates.Dot1XSettings
{
    public enum EapIdentityType
    {
        None,
        FullyQualifiedDomainName,
        MacAddress,
        UserDefined,
    }
}

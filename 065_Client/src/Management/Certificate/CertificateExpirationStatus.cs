/*
 * Expiry state of a certificate, as four named values numbered 0 to 3.
 */
namespace Client.Management.Certificate
{
    public enum CertificateExpirationStatus
    {
        Ok = 0,
        AboutToExpire = 1,
        Expired = 2,
        None = 3,
    }
}

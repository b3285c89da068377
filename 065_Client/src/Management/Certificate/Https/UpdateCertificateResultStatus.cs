/*
 * Outcome of a certificate update attempt: Ok, Failed or Canceled.
 */
namespace Client.Management.Certificate.Https
{
    public enum UpdateCertificateResultStatus
    {
        Ok,
        Failed,
        Canceled
    }
}

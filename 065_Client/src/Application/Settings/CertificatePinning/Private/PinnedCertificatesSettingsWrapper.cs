/*
 * Returns the pinned certificates from the default settings, storing an empty collection on first
 * read so the getter never returns null.
 */
namespace Client.Application.Settings.CertificatePinning.Private;

using Properties;

internal class PinnedCertificatesSettingsWrapper : IPinnedCertificatesSettingsWrapper
{
    public SerializablePinnedCertificates PinnedCertificates
    {
        get
        {
            if (Settings.Default.PinnedCertificates == null)
            {
                Settings.Default.PinnedCertificates = new SerializablePinnedCertificates();
            }

            return Settings.Default.PinnedCertificates;
        }
    }
}

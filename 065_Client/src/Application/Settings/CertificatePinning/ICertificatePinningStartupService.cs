using Client.Common.Settings.Xml;

namespace Client.Application.Settings.CertificatePinning
{
    /// <summary>
    /// Loads the pinned server certificates from the user settings at startup.
    /// </summary>
    public interface ICertificatePinningStartupService
    {
        /// <summary>
        /// Returns the pinned certificates in their serializable form, so they can be saved.
        /// </summary>
        SerializablePinnedCertificates GetSerializablePinnedCertificates();

        void LoadFromSettings();
    }
}

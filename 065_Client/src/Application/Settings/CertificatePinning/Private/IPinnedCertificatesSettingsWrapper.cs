namespace Client.Application.Settings.CertificatePinning.Private
{
    /// <summary>
    /// Gives access to the pinned certificates stored in the settings.
    /// </summary>
    internal interface IPinnedCertificatesSettingsWrapper
    {
        SerializablePinnedCertificates PinnedCertificates { get; }
    }
}

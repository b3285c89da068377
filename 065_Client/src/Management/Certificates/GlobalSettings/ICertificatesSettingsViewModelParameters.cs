namespace Client.Management.Certificates.GlobalSettings
{
    /// <summary>
    /// Used for the CertificateSettingsView
    /// </summary>
    public interface ICertificatesSettingsViewModelParameters
    {
        /// <summary>
        /// returns true if certificates settings is in beta
        /// </summary>
        bool IsBeta();
    }
}

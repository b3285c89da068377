/*
 * Declares the certificate actions the management views need for a given ServerId: generating,
 * importing and issuing CA certificates, putting them into a store, and saving them to file.
 * Members that return a Task are asynchronous. The two Show methods return nothing, so they cannot
 * report back to the caller.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Management.Certificates.GlobalSettings.CA;
using Client.Management.Certificates.Install;
using System.Threading.Tasks;

namespace Client.Management.Certificates.GlobalSettings {
    internal interface ICertificateViewHelper {

        /// <summary>
        /// The passphrase parameter defaults to null, so callers may leave it out.
        /// </summary>
        void SaveCaCertificateToFile(byte[] certificateData, bool withPrivateKey, ServerId serverId, string passphrase = null);
        Task<bool> TryGenerateAsync(ServerId serverId);
        /// <summary>
        /// The result tells a cancellation apart from a failure in selection, pre-install, chain
        /// validation or import, and from Ok.
        /// </summary>
        Task<TryImportResult> TryImportAsync(ServerId serverId);
        Task<bool> TryIssueCertificateAsync(ServerId serverId, int validDaysInitialValue);
        void ShowImportedCertificateInvalidErrorDialog();
        void ShowImportedCertificateChainInvalidErrorDialog();
        PreInstallCertificateViewModel SelectCertificate(bool withPrivateKey);
        string AskUserForNewPassPhrase();
        Task<WindowsClientApi.DeviceHandling.Certificates.InstalledCertificateAuthorityDto> ImportCertificateToStoreAsync(ServerId serverId);
        Task<WindowsClientApi.DeviceHandling.Certificates.InstalledCertificateAuthorityDto> GenerateCertificateToStoreAsync(ServerId serverId, WindowsClientApi.DeviceHandling.Certificates.CreateSelfSignedCaDto request);
        /// <summary>
        /// Takes the stored certificate's thumbprint instead of raw bytes, unlike
        /// SaveCaCertificateToFile.
        /// </summary>
        Task SaveStoreCertificateToFileAsync(string thumbprint, bool withPrivateKey, ServerId serverId);
        Task<WindowsClientApi.DeviceHandling.Certificates.InstalledCertificateAuthorityDto> TryRecoverMigratedCertificateAuthorityAsync(ServerId serverId);
        PreInstallCertificateViewModel TryImportCACertificate(bool withPrivateKey);
        /// <summary>
        /// Returns the view model and the generated bytes together in one Tuple, so a single await
        /// yields both.
        /// </summary>
        Task<System.Tuple<PreInstallCertificateViewModel, byte[]>> TryGenerateCACertificateAsync(ServerId serverId, string passphrase);

    }
}

using Telvonex.ClientCommunication.Servers;
using Client.Management.Certificates.GlobalSettings.CA;
using Client.Management.Certificates.Install;
using System.Threading.Tasks;

namespace Client.Management.Certificates.GlobalSettings {
    internal interface ICertificateViewHelper {

        /// <summary>
        /// The passphrase is optional and defaults to null.
        /// </summary>
        void SaveCaCertificateToFile(byte[] certificateData, bool withPrivateKey, ServerId serverId, string passphrase = null);
        Task<bool> TryGenerateAsync(ServerId serverId);
        /// <summary>
        /// Unlike generating and issuing, import reports through TryImportResult whether the user
        /// cancelled or which stage failed, not just a bool.
        /// </summary>
        Task<TryImportResult> TryImportAsync(ServerId serverId);
        Task<bool> TryIssueCertificateAsync(ServerId serverId, int validDaysInitialValue);
        void ShowImportedCertificateInvalidErrorDialog();
        void ShowImportedCertificateChainInvalidErrorDialog();
        PreInstallCertificateViewModel SelectCertificate(bool withPrivateKey);

    }
}

namespace Client.Configuration.Devices.Certificate
{
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common;

    /// <summary>
    /// Interface for handling certificates
    /// </summary>
    public interface ICertificateRemoteCaller
    {
        /// <summary>
        /// Updates the current certificate to a new
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="deviceIdDto">Device ID</param>
        /// <returns>Result from update operation</returns>
        UpdateCertificateResult TrustCertificate(IViewModelBase owner, IdDto deviceIdDto);

        /// <summary>
        /// Starts the process of repairing certificates.
        /// </summary>
        /// <param name="owner">Owner of this process</param>
        /// <param name="deviceId">Device Id</param>
        /// <returns>Task awaiting completion</returns>
        Task StartRepairCertificateAsync(IViewModelBase owner, IdDto deviceId);
        /// <summary>
        /// Overload of the repair call that takes explicit credentials for the device instead of
        /// relying on what is already stored. The owner is the view model any dialogs attach to,
        /// and the returned task completes when the repair process finishes. The identifier
        /// parameter is named differently from the overload above but carries the same kind of
        /// device identifier. Callers choose this form when the user has entered a user name and
        /// password.
        /// </summary>
        Task StartRepairCertificateAsync(IViewModelBase owner, IdDto idDto, string userName, string password);

        /// <summary>
        /// Gets untrusted certificate
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="deviceId">Device ID</param>
        /// <returns>Result from get operation</returns>
        X509Certificate GetUntrustedCertificate(IViewModelBase owner, IdDto deviceId);

        /// <summary>
        /// Gets certificate
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="deviceId">Device ID</param>
        /// <returns>Result from get operation</returns>
        X509Certificate GetCertificate(IViewModelBase owner, IdDto deviceId);
    }
}

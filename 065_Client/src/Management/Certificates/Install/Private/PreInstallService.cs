namespace Client.Management.Certificates.Install.Private
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Text;
    using CA.Core.Certificates;
    using Client.Management.DeviceManagement.List.DeviceList;

    /// <summary>
    /// Service class that will compute the result of a certificate preinstalling operation
    /// </summary>
    public class PreInstallService : IPreInstallService
    {
        private readonly ICreateCertificateService createCertificateService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreInstallService"/> class.
        /// </summary>
        /// <param name="createCertificateService">Service creating certificates from files.</param>
        public PreInstallService(ICreateCertificateService createCertificateService)
        {
            this.createCertificateService = createCertificateService;
        }

        /// <summary>
        /// Attempts to create a preinstall certificate with the given information.
        /// </summary>
        /// <param name="certificateRawData">The certificate raw data</param>
        /// <param name="password">The password of the certificate</param>
        /// <returns>
        /// Returns an instance of <see cref="PreInstallCertificateViewModel"/>.
        /// An <see cref="CertificatePreInstallResult"/> that is obtained from the actual operation,
        /// i.e. whether the operation was successful and all other possible results of the certificate file and its password
        /// </returns>
        /// <exception cref="AssertException">Will be thrown if any error that should not reach this layer occurs</exception>
        public PreInstallCertificateViewModel GetPreInstallInfoCA(byte[] certificateRawData, string password = "")
        {
            // No file path is known for raw data, so FilePath and FileName end up empty.
            var task = new CertificateToBeInstalled(string.Empty, certificateRawData, CertificateType.CACertificate, password);
            return GetPreInstallInfoCA(task);
        }


        /// <summary>
        /// Attempts to create a preinstall certificate with the given information.
        /// </summary>
        /// <param name="filePath">Path to certificate file</param>
        /// <param name="password">The password of the certificate</param>
        /// <returns>
        /// Returns an instance of <see cref="PreInstallCertificateViewModel"/>.
        /// An <see cref="CertificatePreInstallResult"/> that is obtained from the actual operation,
        /// i.e. whether the operation was successful and all other possible results of the certificate file and its password
        /// </returns>
        /// <exception cref="AssertException">Will be thrown if any error that should not reach this layer occurs</exception>
        public PreInstallCertificateViewModel GetPreInstallInfoCA(string filePath, string password = "")
        {
            // File.ReadAllBytes throws for a missing or unreadable file before any certificate
            // check runs.
            CertificateToBeInstalled task = new CertificateToBeInstalled(filePath, File.ReadAllBytes(filePath), CertificateType.CACertificate, password);
            return GetPreInstallInfoCA(task);
        }

        /// <summary>
        /// Attempts to create a preinstall certificate with the given information.
        /// </summary>
        /// <param name="file">The file info of the certificate to be installed</param>
        /// <returns>
        /// Returns an instance of <see cref="PreInstallCertificateViewModel"/>.
        /// An <see cref="CertificatePreInstallResult"/> that is obtained from the actual operation,
        /// i.e. whether the operation was successful and all other possible results of the certificate file and its password
        /// </returns>
        /// <exception cref="AssertException">Will be thrown if any error that should not reach this layer occurs</exception>
        public PreInstallCertificateViewModel GetPreInstallInfoCA(IReadOnlyList<DeviceViewModel> devices, CertificateToBeInstalled file)
        {
            return GetPreInstallInfoCA(file, devices);
        }

        /// <summary>
        /// Reads each client/server certificate file for installing on the given devices.
        /// </summary>
        public System.Threading.Tasks.Task<IReadOnlyList<PreInstallCertificateViewModel>> GetPreInstallInfoCSAsync(IReadOnlyList<DeviceViewModel> devices, IEnumerable<CertificateToBeInstalled> files, System.Threading.CancellationToken ct)
        {
            return System.Threading.Tasks.Task.Run(() => (IReadOnlyList<PreInstallCertificateViewModel>)files.Select(file => GetPreInstallInfoCA(file, devices)).ToList(), ct);
        }

        private PreInstallCertificateViewModel GetPreInstallInfoCA(CertificateToBeInstalled file, IReadOnlyList<DeviceViewModel> devices = null)
        {
            PreInstallCertificate certificate = this.createCertificateService.CreateCertificate(file);

            // These statuses are returned early, before anything reads the certificate's fields or
            // validity dates.
            if (certificate.Status == PreInstallCertificateStatus.InvalidFileFormat ||
                certificate.Status == PreInstallCertificateStatus.WrongFilePassword ||
                certificate.Status == PreInstallCertificateStatus.InvalidCAChain)
            {
                return CreateUnreadablePreInstallCertViewModel(certificate.FilePath, certificate.Status);
            }

            // The view model copies everything it needs, including the exported raw data, inside
            // this block, so disposing the certificate afterwards leaves the returned view model
            // usable.
            using (var preInstallResult = new PreInstallResult(certificate))
            {
                if (devices != null)
                {
                    preInstallResult.TargetDevices = devices.ToList();
                }
                return CreatePreInstallCertViewModel(preInstallResult);
            }
        }


        /// <summary>
        /// Creates a <see cref="PreInstallCertificateViewModel"/> instance
        /// </summary>
        /// <param name="preInstallResult">The pre-install result to create the view model from</param>
        /// <returns>An instance of <see cref="PreInstallCertificateViewModel"/></returns>
        /// <exception cref="AssertException">Will be thrown from method if attempting to execute operation with an unknown pre-install cert status</exception>
        private static PreInstallCertificateViewModel CreatePreInstallCertViewModel(PreInstallResult preInstallResult)
        {
            // Get the validity period of the certificate...
            var before = DateTime.Now < preInstallResult.Certificate.Certificate.NotBefore;
            // Both dates are compared against local time, as X509Certificate2 reports NotBefore
            // and NotAfter in local time.
            var expired = DateTime.Now > preInstallResult.Certificate.Certificate.NotAfter;

            // ...and convert the status to a known representation of the pre-install status.
            CertificatePreInstallResult result;
            switch (preInstallResult.Certificate.Status)
            {
                case PreInstallCertificateStatus.Readable:
                    // Not-yet-valid is checked before expired, so only one of the two is ever
                    // reported.
                    if (before)
                        result = CertificatePreInstallResult.BeforeValidityPeriod;
                    else if (expired)
                        result = CertificatePreInstallResult.Expired;
                    else
                        result = CertificatePreInstallResult.Ok;
                    break;
                case PreInstallCertificateStatus.InvalidFileFormat:
                    result = CertificatePreInstallResult.InvalidFileFormat;
                    break;
                case PreInstallCertificateStatus.WrongFilePassword:
                    result = CertificatePreInstallResult.WrongPassword;
                    break;
                // Any status not listed here, including ones that
                // CreateUnreadablePreInstallCertViewModel accepts, fails through Asserter.
                default:
                    throw Asserter.FailException(Txt.I($"Unknown certificate pre-install status: {preInstallResult.Certificate.Status}"));
            }


            // Every value that depends on the certificate object is read here, while the
            // certificate has not yet been disposed.
            return new PreInstallCertificateViewModel
            {
                CertificateType = preInstallResult.Certificate.CertificateType,
                HasPrivateKey = preInstallResult.Certificate.Certificate.HasPrivateKey,
                FilePath = preInstallResult.Certificate.FilePath,
                FileName = Path.GetFileName(preInstallResult.Certificate.FilePath),
                IssuedBy = CertificateStrings.GetIssuerDisplayName(preInstallResult.Certificate.Certificate),
                IssuedTo = CertificateStrings.GetSubjectDisplayName(preInstallResult.Certificate.Certificate),
                ValidTo = preInstallResult.Certificate.Certificate.NotAfter,
                PreInstallResult = result,
                Password = preInstallResult.Certificate.Password,
                TargetDevices = preInstallResult.TargetDevices.ToList(),
                CertificateRawData = preInstallResult.Certificate?.Certificate?.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Pfx),
                Locality = CertificateStrings.GetLocality(preInstallResult.Certificate.Certificate),
                Organisation = CertificateStrings.GetOrganisation(preInstallResult.Certificate.Certificate),
                OrganisationalUnit = CertificateStrings.GetOrganisationalUnit(preInstallResult.Certificate.Certificate),
                Email = CertificateStrings.GetEmailAddress(preInstallResult.Certificate.Certificate)
            };
        }

        /// <summary>
        /// Creates a <see cref="PreInstallCertificateViewModel"/> instance from given params which one knows
        /// failed to read and will have no chance of reading properly.
        /// </summary>
        /// <param name="fileName">The file name to set to the viewmodel</param>
        /// <param name="status">The PreInstallCertificateStatus to have injected to the resulting viewmodel</param>
        /// <returns>The resulting viewmodel with corresponding info.</returns>
        private static PreInstallCertificateViewModel CreateUnreadablePreInstallCertViewModel(
            string fileName,
            PreInstallCertificateStatus status)
        {
            CertificatePreInstallResult result;
            // Maps only the statuses a file can end up in without readable content; any other
            // status fails through Asserter.
            switch (status)
            {
                case PreInstallCertificateStatus.InvalidFileFormat:
                    result = CertificatePreInstallResult.InvalidFileFormat;
                    break;
                case PreInstallCertificateStatus.WrongFilePassword:
                    result = CertificatePreInstallResult.WrongPassword;
                    break;
                case PreInstallCertificateStatus.InvalidCAChain:
                    result = CertificatePreInstallResult.InvalidCA;
                    break;
                case PreInstallCertificateStatus.InvalidCSChain:
                    result = CertificatePreInstallResult.InvalidCS;
                    break;
                default:
                    throw Asserter.FailException(Txt.I($"Unknown unreadable certificate pre-install status: {status}"));
            }


            // Empty strings, a null ValidTo and an empty device list keep NbrTargetDevices and
            // filtering working on rows that have no certificate data.
            return new PreInstallCertificateViewModel
            {
                CertificateType = CertificateType.Unknown,
                FilePath = fileName,
                FileName = Path.GetFileName(fileName),
                IssuedBy = "",
                IssuedTo = "",
                ValidTo = null,
                PreInstallResult = result,
                Password = "",
                TargetDevices = new List<DeviceViewModel>()
            };
        }
    }
}

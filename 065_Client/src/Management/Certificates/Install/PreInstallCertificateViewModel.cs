namespace Client.Management.Certificates.Install
{
    using System;
    using System.Collections.Generic;
    using CA.Core.Certificates;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Properties;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Class that represents a certificate to be installed via the wizard.
    /// </summary>
    public class PreInstallCertificateViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// Gets or sets the type of the certificate.
        /// </summary>
        public CertificateType CertificateType
        {
            get { return Get<CertificateType>(); }
            set { Set(value); }
        }
        
        /// <summary>
        /// Gets or sets the flag indicating whether the certificate has a private key.
        /// </summary>
        public bool HasPrivateKey
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the path of the certificate to be installed.
        /// </summary>
        public string FilePath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        
        /// <summary>
        /// Gets or sets the filename of the certificate to be installed.
        /// </summary>
        public string FileName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the issuer of the certificate.
        /// </summary>
        public string IssuedBy
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        
        /// <summary>
        /// Gets or sets the subject of the certificate.
        /// </summary>
        public string IssuedTo
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the expiry date of the certificate.
        /// </summary>
        public DateTime? ValidTo
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }
        
        /// <summary>
        /// Gets or sets the password used to decrypt the certificate.
        /// </summary>
        public string Password
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the Locality of the certificate.
        /// </summary>
        public string Locality
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the Organisation of the certificate.
        /// </summary>
        public string Organisation
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the OrganisationalUnit of the certificate.
        /// </summary>
        public string OrganisationalUnit
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the Email of the certificate.
        /// </summary>
        public string Email
        {
            get { return Get<string>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Gets or sets the devices that we are installing this certificate on.
        /// </summary>
        public IReadOnlyList<DeviceViewModel> TargetDevices
        {
            get { return Get<IReadOnlyList<DeviceViewModel>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets the number of target devices.
        /// </summary>
        public int NbrTargetDevices => TargetDevices.Count;

        /// <summary>
        /// Gets or sets the raw data of the certificate.
        /// </summary>
        public byte[]? CertificateRawData { get; set; }

        /// <summary>
        /// Gets or sets the pre-installation result.
        /// </summary>
        public CertificatePreInstallResult PreInstallResult
        {
            get { return Get<CertificatePreInstallResult>(); }
            set
            {
                Set(value);
                // Issue and HasIssue are computed from this value and raise no change notification
                // of their own, so every property is refreshed.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Gets the issue with a user-readable description (if any).
        /// </summary>
        public string Issue => ToIssueText(PreInstallResult);

        /// <summary>
        /// Gets a value indicating whether there's an issue with this certificate.
        /// </summary>
        public bool HasIssue => PreInstallResult != CertificatePreInstallResult.Ok;

        /// <summary>
        /// Gets a user-readable version of the issue, if any, with the certificate.
        /// </summary>
        /// <returns>A user-readable string describing the issue, or an empty string if it doesn't exist.</returns>
        /// <param name="preInstallResult">The issue with the certificate.</param>
        /// <exception cref="AssertException">if the <paramref name="preInstallResult"/> is unknown.</exception>
        private static string ToIssueText(CertificatePreInstallResult preInstallResult)
        {
            // Ok maps to an empty string so that the Issue column stays blank. Any value not
            // listed here fails through Asserter rather than showing a blank text.
            switch (preInstallResult)
            {
                case CertificatePreInstallResult.Ok:
                    return "";
                case CertificatePreInstallResult.InvalidFileFormat:
                    return Resources.CertificateManagement_PreInstall_InvalidFileFormat;
                case CertificatePreInstallResult.WrongPassword:
                    return Resources.CertificateManagement_PreInstall_WrongPassword;
                case CertificatePreInstallResult.BeforeValidityPeriod:
                    return Resources.CertificateManagement_PreInstall_BeforeValidityPeriod;
                case CertificatePreInstallResult.Expired:
                    return Resources.CertificateManagement_PreInstall_Expired;
                case CertificatePreInstallResult.InvalidCS:
                    return Resources.CertificateManagement_PreInstall_InvalidCS;
                default:
                    throw Asserter.FailException("Unknown result: " + preInstallResult);
            }
        }

        /// <summary>
        /// Gets the filterable objects of this model.
        /// </summary>
        /// <returns>An array of filterable objects.</returns>
        public object[] GetFilterableObjects()
        {
            // ValidTo is null for files that could not be read; Issue is included so rows can be
            // filtered by their problem text.
            return new object[] { IssuedBy, IssuedTo, ValidTo ,Issue, NbrTargetDevices };
        }
    }
}

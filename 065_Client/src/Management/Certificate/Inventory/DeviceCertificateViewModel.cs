/*
 * One row of the certificate inventory: a device paired either with a certificate reported for it
 * or with a placeholder for a certificate type it lacks. The first constructor fills the row from
 * a certificate DTO. The second builds the empty placeholder with HasCertificate false, which the
 * details command and the group header counts depend on. Device columns are read from the device
 * view model on each access, while certificate values are fixed at construction. The display text,
 * expiration icon and tooltip are derived from the stored enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Themes;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Inventory
{
    public class DeviceCertificateViewModel : ViewModelBase, IFilterable
    {
        private readonly DeviceViewModel device;
        private readonly DateTime? validTo;

        public DeviceCertificateViewModel(DeviceViewModel device, Dot1XCertificateDto certificateDto)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(certificateDto);

            // Each detail entry becomes a field/value row, and this list is what the details
            // dialog shows for the row.
            var details = certificateDto.Details.Select(d => new CertificateDetailsViewModel(d.Field, d.Value)).ToList();
            // An issuer or subject that is null, empty or only whitespace is shown as the
            // localized unspecified text instead.
            var issuedByString = string.IsNullOrWhiteSpace(certificateDto.Issuer) ? Resources.CertificateManagement_Unspecified : certificateDto.Issuer;
            var issuedToString = string.IsNullOrWhiteSpace(certificateDto.Subject) ? Resources.CertificateManagement_Unspecified : certificateDto.Subject;


            HasCertificate = true;
            CertificateId = certificateDto.Id;
            CertificateType = Converter.ToCertificateType(certificateDto.CertificateType);
            IssuedBy = issuedByString;
            IssuedTo = issuedToString;
            validTo = certificateDto.ValidTo;
            this.device = device;
            ExpirationStatus = Converter.ToCertificateExpirationStatus(certificateDto.ExpirationStatus);
            Details = details;
        }

        /// <summary>
        /// Placeholder row: it has no id (-1), an empty issuer and subject, no expiry date and an
        /// Ok status. It therefore shows no expiration warning and cannot open details.
        /// </summary>
        public DeviceCertificateViewModel(DeviceViewModel device, CertificateType certificateType)
        {
            HasCertificate = false;
            CertificateId = -1;
            CertificateType = certificateType;
            IssuedBy = "";
            IssuedTo = "";
            validTo = null;
            this.device = device;
            ExpirationStatus = CertificateExpirationStatus.Ok;
            Details = new List<CertificateDetailsViewModel>();
        }

        public bool HasCertificate { get; }
        public int CertificateId { get; }

        public CertificateType CertificateType { get; }

        public string CertificateTypeString
        {
            get
            {
                switch (CertificateType)
                {
                    case CertificateType.Client:
                        return Resources.CertificateManagement_CertificateType_Client;
                    case CertificateType.Server:
                        return Resources.CertificateManagement_CertificateType_Server;
                    case CertificateType.Unknown:
                        return Resources.CertificateManagement_CertificateType_Unknown;
                    case CertificateType.CA:
                        return Resources.CertificateManagement_CertificateType_CA;
                    case CertificateType.UnknownCA:
                        return Resources.CertificateManagement_CertificateType_UnknownCA;
                    // An unmapped type is logged and shown as empty text instead of throwing, so
                    // the list still renders.
                    default:
                        Log.Warn(($"Unknown Certificate type: {CertificateType}"));
                        return string.Empty;
                }
            }
        }

        public string IssuedBy { get; }
        public string IssuedTo { get; }
        public DateTime? ValidTo => validTo;
        public string DeviceMacAddress => device.MacAddress;
        public AddressAndPort DeviceAddressAndPort => device.AddressAndPort;
        public string DeviceDisplayAddressString => device.DisplayAddressString;
        public string DeviceDisplayHostNameString => device.DisplayHostnameString;

        public CertificateExpirationStatus ExpirationStatus { get; }

        /// <summary>
        /// Details is the only settable property, and the details dialog receives whatever list it
        /// holds when the dialog opens.
        /// </summary>
        public IReadOnlyList<CertificateDetailsViewModel> Details { get; set; }

        /// <summary>
        /// True for both AboutToExpire and Expired. The icon and message below give each of these
        /// its own image and text, while Ok yields null and an empty string.
        /// </summary>
        public bool HasExpirationWarning => ExpirationStatus != CertificateExpirationStatus.Ok;

        public ImageSource ExpirationIcon
        {
            get
            {
                switch (ExpirationStatus)
                {
                    case CertificateExpirationStatus.AboutToExpire:
                        return ThemeImageConstants.Warning;
                    case CertificateExpirationStatus.Expired:
                        return ThemeImageConstants.CertificateExpired;
                    default:
                        return null;
                }
            }
        }

        public string ExpirationWarningMessage
        {
            get
            {
                switch (ExpirationStatus)
                {
                    case CertificateExpirationStatus.AboutToExpire:
                        return Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip;
                    case CertificateExpirationStatus.Expired:
                        return Resources.CertificateManagement_CertificateExpired_ToolTip;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Filters on the raw device host name and address object rather than their display
        /// strings, together with the certificate columns and the type text.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { IssuedBy, IssuedTo, ValidTo, DeviceMacAddress, DeviceAddressAndPort, device.Hostname, CertificateTypeString };
        }
    }
}

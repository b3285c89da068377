/*
 * Presents one certificate of a device for the certificate inventory. One constructor wraps a
 * certificate DTO; the other builds a placeholder for a certificate type the device lacks, with no
 * id, no dates and a valid status. Getters derive the type text, the validity icon and tooltip,
 * and the values used for text filtering, and some of them read the associated device.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Private;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Themes.Svg;
using WindowsClientApi.DeviceHandling.Certificates;
using Log = Telvonex.Core.Logging.Log;
using Resources = Client.Properties.Resources;

namespace Client.Management.Certificates.Inventory
{
    public class DeviceCertificateViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// May be null, and IsDeviceSet reports that case.
        /// </summary>
        private readonly DeviceViewModel? device;
        /// <summary>
        /// Expiry date exposed through ValidTo; null for the placeholder.
        /// </summary>
        private readonly DateTime? etv;

        /// <summary>
        /// Constructor for Device certificate (certificate diagram displayed on the device)
        /// </summary>
        public DeviceCertificateViewModel(DeviceViewModel? device, DeviceCertificateDto certificateDto)
        {
            // Although the parameter type allows null, this constructor requires both a device and
            // a DTO.
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(certificateDto);

            // Each DTO detail is wrapped in its own CertificateDetailsViewModel.
            var details = certificateDto.Details
                .Convert(d => new CertificateDetailsViewModel(d));

            // A null, empty or whitespace-only issuer is shown as the Unspecified text; the
            // subject is handled the same way.
            var issuer = string.IsNullOrWhiteSpace(certificateDto.Issuer)
                ? Resources.CertificateManagement_Unspecified
                : certificateDto.Issuer;

            var subject = string.IsNullOrWhiteSpace(certificateDto.Subject)
                ? Resources.CertificateManagement_Unspecified
                : certificateDto.Subject;

            HasCertificate = true;
            CertificateId = certificateDto.Id;
            // The DTO member of the same name; a type this list lacks is Unknown (shown with no type text).
            CertificateType = Enum.TryParse(certificateDto.CertificateType.ToString(), out CertificateType type) ? type : CertificateType.Unknown;
            IssuedBy = issuer;
            IssuedTo = subject;
            etv = certificateDto.ValidTo;
            this.device = device;
            ValidityPeriodStatus = certificateDto.ValidityPeriodStatus;
            Details = details;
        }
        /// <summary>
        /// Constructor for empty Device certificate (certificate not displayed on the device) diagram, for certificate types that the device may not have or not yet generated. 
        /// </summary>
        public DeviceCertificateViewModel(DeviceViewModel? device, CertificateType certificateType)
        {
            // Placeholder state: id -1 and status IsValidNow, so no validity warning, icon or
            // tooltip is produced.
            HasCertificate = false;
            CertificateId = -1;
            CertificateType = certificateType;
            IssuedBy = "";
            IssuedTo = "";
            etv = null;
            this.device = device;
            ValidityPeriodStatus = CertificateValidityPeriodStatusDto.IsValidNow;
            Details = new List<CertificateDetailsViewModel>();
        }

        public bool HasCertificate { get; }
        public int CertificateId { get; }
        public CertificateType CertificateType { get; }
        
        /// <summary>
        /// Several types share one text. Server, Client, ClientServer and SelfSigned all show the
        /// client/server text, and CA and Intermediate both show the CA text. Any other value, such
        /// as Unknown, logs a warning and yields an empty string.
        /// </summary>
        public string CertificateTypeString
        {
            get
            {
                switch (CertificateType)
                {
                    case CertificateType.Server:
                    case CertificateType.Client:
                    case CertificateType.ClientServer:
                    case CertificateType.SelfSigned:
                        return Resources.CertificateManagement_CertificateType_ClientServer;

                    case CertificateType.CA:
                    case CertificateType.Intermediate:
                        return Resources.CertificateManagement_CertificateType_CA;
                }

                Log.Warn($"Unknown Certificate type: {CertificateType}");
                return string.Empty;
            }
        }

        public string IssuedBy { get; }
        public string IssuedTo { get; }
        public DateTime? ValidTo => etv;

        public bool IsDeviceSet => device != null;
        public string DeviceMacAddress => device.MacAddress;
        public string DeviceModel => device.Model;
        public AddressAndPort DeviceAddressAndPort => device.AddressAndPort;

        public CertificateValidityPeriodStatusDto ValidityPeriodStatus { get; }

        public IReadOnlyList<CertificateDetailsViewModel> Details { get; set; }

        /// <summary>
        /// True for every status except IsValidNow, including about-to-expire.
        /// </summary>
        public bool HasValidityPeriodWarning => ValidityPeriodStatus != CertificateValidityPeriodStatusDto.IsValidNow;

        /// <summary>
        /// About to expire gets the info icon; expired or not yet valid get the invalid-certificate
        /// icon; anything else gets no icon.
        /// </summary>
        public string? ValidityPeriodIconTemplate =>
            ValidityPeriodStatus switch
            {
                CertificateValidityPeriodStatusDto.IsAboutToExpireSoon => IconKeys.InfoIconTemplate,
                CertificateValidityPeriodStatusDto.IsExpired or CertificateValidityPeriodStatusDto.IsNotYetValid =>
                    IconKeys.CertificateInvalidIconTemplate,
                _ => null
            };

        /// <summary>
        /// Tooltip text follows the same three statuses as the icon; other statuses give an empty
        /// string.
        /// </summary>
        public string ValidityPeriodWarningMessage =>
            ValidityPeriodStatus switch
            {
                CertificateValidityPeriodStatusDto.IsAboutToExpireSoon => Resources
                    .CertificateManagement_CertificateIsAboutToExpire_ToolTip,

                CertificateValidityPeriodStatusDto.IsNotYetValid => Resources
                    .CertificateManagement_CertificateBeforeValidityPeriod_ToolTip,

                CertificateValidityPeriodStatusDto.IsExpired => Resources
                    .CertificateManagement_CertificateExpired_ToolTip,

                _ => string.Empty
            };

        /// <summary>
        /// Values searched by the list filter, covering the certificate fields, the type text and
        /// several device fields; the hostname is read from the device directly.
        /// </summary>
        public object?[] GetFilterableObjects() => new object?[]
            {
                IssuedBy,
                IssuedTo,
                ValidTo,
                DeviceMacAddress,
                DeviceAddressAndPort,
                device!.Hostname,
                CertificateTypeString,
                DeviceModel,
            };
    }
}

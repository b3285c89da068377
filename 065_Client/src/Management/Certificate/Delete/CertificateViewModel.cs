/*
 * Wraps a certificate DTO for display in a list. Issuer, subject, expiry date, type and expiration
 * status are read straight from the DTO, and a blank issuer or subject becomes a localized
 * unspecified text. The type label, the expiration icon and the warning tooltip are worked out
 * once in the constructor and stored through the base class's Get/Set, since the DTO reference
 * never changes afterwards. IsChecked is the only value here that is meant to change from outside.
 * GetFilterableObjects hands the displayed values to filtering.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Themes;
using WindowsClientApi.DeviceHandling.Certificate;
using CertificateExpirationStatus = Client.Management.Certificate.CertificateExpirationStatus;

namespace Client.Management.Certificate.Delete
{
    public class CertificateViewModel : ViewModelBase, IFilterable
    {
        private readonly Dot1XCertificateDto dto;

        /// <summary>
        /// Both helper calls below read through dto, so the field has to be assigned before they
        /// run.
        /// </summary>
        public CertificateViewModel(Dot1XCertificateDto dto)
        {
            this.dto = dto;
            IsChecked = IsChecked;
            UpdateCertificateTypeString();
            ExpirationStatusChanged();
        }

        public int CertificateId { get { return dto.Id; } }
        /// <summary>
        /// Mapped again on each read through the Converter of this namespace, which throws for a
        /// DTO type it doesn't know.
        /// </summary>
        public CertificateType CertificateType { get { return Converter.ToCertificateType(dto.CertificateType); } }

        public string CertificateTypeString
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string IssuedBy
        {
            get
            {
                // Null, empty and whitespace-only issuers all fall back to the localized
                // unspecified text, so neither the column nor the filter sees a blank value.
                return !String.IsNullOrWhiteSpace(dto.Issuer) 
                    ? dto.Issuer 
                    : Properties.Resources.CertificateManagement_Unspecified;
            }
        }

        public string IssuedTo
        {
            get
            {
                return !String.IsNullOrWhiteSpace(dto.Subject)
                    ? dto.Subject
                    : Properties.Resources.CertificateManagement_Unspecified;
            }
        }

        public DateTime ValidTo { get { return dto.ValidTo; } }

        public bool IsChecked
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public CertificateExpirationStatus ExpirationStatus { get { return Client.Management.Certificate.Converter.ToCertificateExpirationStatus(dto.ExpirationStatus); } }
        /// <summary>
        /// True for any status other than Ok, not only for AboutToExpire and Expired.
        /// </summary>
        public bool HasExpirationWarning { get { return ExpirationStatus != CertificateExpirationStatus.Ok; } }

        public ImageSource ExpirationIcon
        {
            get { return Get<ImageSource>(); }
            private set { Set(value); }
        }

        public string ExpirationWarningMessage
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public object[] GetFilterableObjects()
        {
            var filterableObjects = new List<object>();
            // ValidTo goes in as a boxed DateTime, not as text; the order is issuer, subject,
            // expiry date, type label.
            filterableObjects.AddRange(new object[] {IssuedBy, IssuedTo, ValidTo, CertificateTypeString});
            return filterableObjects.ToArray();
        }

        /// <summary>
        /// Turns the mapped type into its localized label; a value outside the five listed cases
        /// throws via Asserter.FailException, so a new certificate type needs a case here as well
        /// as in the Converter.
        /// </summary>
        private void UpdateCertificateTypeString()
        {
            switch (CertificateType)
            {
                case CertificateType.Client:
                    CertificateTypeString = Properties.Resources.CertificateManagement_CertificateType_Client;
                    break;
                case CertificateType.Server:
                    CertificateTypeString = Properties.Resources.CertificateManagement_CertificateType_Server;
                    break;
                case CertificateType.Unknown:
                    CertificateTypeString = Properties.Resources.CertificateManagement_CertificateType_Unknown;
                    break;
                case CertificateType.CA:
                    CertificateTypeString = Properties.Resources.CertificateManagement_CertificateType_CA;
                    break;
                case CertificateType.UnknownCA:
                    CertificateTypeString = Properties.Resources.CertificateManagement_CertificateType_UnknownCA;
                    break;
                default:
                    throw Asserter.FailException("Invalid certificate type: " + CertificateType);
            }
        }

        /// <summary>
        /// Runs only once, from the constructor, because the DTO never changes; AboutToExpire gets
        /// the warning icon, Expired its own icon, and every other status clears both the icon and
        /// the message.
        /// </summary>
        private void ExpirationStatusChanged()
        {
            if (ExpirationStatus == CertificateExpirationStatus.AboutToExpire)
            {
                ExpirationIcon = ThemeImageConstants.Warning;
                ExpirationWarningMessage = Properties.Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip;
            }
            else if (ExpirationStatus == CertificateExpirationStatus.Expired)
            {
                ExpirationIcon = ThemeImageConstants.CertificateExpired;
                ExpirationWarningMessage = Properties.Resources.CertificateManagement_CertificateExpired_ToolTip;
            }
            else
            {
                ExpirationIcon = null;
                ExpirationWarningMessage = String.Empty;
            }
        }
    }
}

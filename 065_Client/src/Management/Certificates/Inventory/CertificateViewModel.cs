/*
 * Wraps a list of device certificate DTOs and exposes display values taken only from the first DTO
 * in that list. The constructor stores the list and then works out the type label, the validity
 * icon and the warning text once, so they are fixed at construction. Issuer, subject, expiry and
 * status are instead read from the first DTO each time they are requested. A missing issuer,
 * subject or expiry date is shown as the "failed to retrieve data" resource text.
 * GetFilterableObjects hands these display strings to filtering.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using Telvonex.UI.Mvvm;
using CA.Core.Certificates;
using Client.Common.UI.UIHelpers;
using Client.Management.Certificates.Private;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Inventory;

/// <summary>
/// The view model for the certificate information in the CA store or the certificate information
/// that are used for communication for a device.
/// </summary>
public class CertificateViewModel : ViewModelBase, IFilterable
{
    /// <summary>
    /// Creates an instance of a CertificateViewModel.
    /// </summary>
    public CertificateViewModel(IReadOnlyList<DeviceCertificateDto> dtos)
    {
        // This must be assigned before the two calls below, because both read FirstDto. An empty
        // list makes First() throw InvalidOperationException, so construction needs at least one
        // DTO.
        this.CertificateDtos = dtos;
        // Any certificate type that the switch does not list throws here, so such a view model
        // cannot be constructed.
        UpdateCertificateTypeString();
        this.ValidityPeriodStatusChanged();
    } 

    /// <summary>
    /// Gets or sets the CertificateDto's.
    /// </summary>
    public IReadOnlyList<DeviceCertificateDto> CertificateDtos { get; set; }

    /// <summary>
    /// Gets the CertificateType.
    /// </summary>
    public CA.Core.Certificates.CertificateType CertificateType => Converter.ToCertificateType(this.FirstDto.CertificateType);

    /// <summary>
    /// Gets or sets the CertificateTypeString.
    /// </summary>
    public string CertificateTypeString
    {
        get => base.Get<string>();
        set => base.Set(value);
    }

    /// <summary>
    /// Gets the IssuedBy.
    /// </summary>
    public string IssuedBy
    {
        get
        {
            // A null, empty or whitespace-only issuer counts as missing and falls through to the
            // resource text.
            if (!string.IsNullOrWhiteSpace(this.FirstDto.Issuer))
            {
                return this.FirstDto.Issuer;
            }
            
            return Resources.CertificateManagement_FailedToRetrieveData;
        }
    }

    /// <summary>
    /// Gets the IssuedTo.
    /// </summary>
    public string IssuedTo
    {
        get
        {
            // Uses the same fallback rule as IssuedBy, applied to the subject.
            if (!string.IsNullOrWhiteSpace(this.FirstDto.Subject))
            {
                return this.FirstDto.Subject;
            }
            
            return Resources.CertificateManagement_FailedToRetrieveData;
        }
    }

    /// <summary>
    /// Gets the ValidTo.
    /// </summary>
    public string ValidTo
    {
        get
        {
            // DateTime.MinValue is treated as "no date delivered" rather than as a real expiry
            // date.
            if (this.FirstDto.ValidTo == DateTime.MinValue)
            {
                return Resources.CertificateManagement_FailedToRetrieveData;
            }

            // The DTO time is converted to local time and formatted in the current UI culture, so
            // the text differs between machines.
            return CommonGuiMethods.ConvertToLocalTime(this.FirstDto.ValidTo).ToString(CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Gets the CertificateValidityPeriodStatus.
    /// </summary>
    public CertificateValidityPeriodStatusDto ValidityPeriodStatus => this.FirstDto.ValidityPeriodStatus;
    
    /// <summary>
    /// Gets a value indicating whether HasValidityPeriodWarning is true or not.
    /// </summary>
    public bool HasValidityPeriodWarning => this.ValidityPeriodStatus != CertificateValidityPeriodStatusDto.Valid;

    /// <summary>
    /// Gets or sets the certificate validity period status icon template.
    /// </summary>
    public string ValidityPeriodIconTemplate
    {
        get => base.Get<string>();
        set => base.Set(value);
    }
    
    /// <summary>
    /// Gets the ValidityPeriodWarningMessage.
    /// </summary>
    public string ValidityPeriodWarningMessage
    {
        get => base.Get<string>();
        private set => base.Set(value);
    }

    /// <summary>
    /// Every per-certificate property goes through this, so DTOs after the first never affect what
    /// is displayed.
    /// </summary>
    private DeviceCertificateDto FirstDto
    {
        get { return this.CertificateDtos.First(); }
    }

    /// <inheritdoc/>
    public object[] GetFilterableObjects()
    {
        var filterableObjects = new List<object>();

        // The filter sees the display strings, including the fallback text, not the raw DTO
        // values.
        filterableObjects.AddRange(new object[]
        {
            this.IssuedBy,
            this.IssuedTo,
            this.ValidTo,
            this.CertificateTypeString
        });

        return filterableObjects.ToArray();
    }

    private void UpdateCertificateTypeString()
    {
        // The DTO's type is first mapped to the core CertificateType by Converter before it is
        // matched here.
        switch (this.CertificateType)
        {
            // Six end-entity style types share the single client/server label.
            case CA.Core.Certificates.CertificateType.Signed:
            case CA.Core.Certificates.CertificateType.Generated:
            case CA.Core.Certificates.CertificateType.Valid:
            case CA.Core.Certificates.CertificateType.Authenticated:
            case CA.Core.Certificates.CertificateType.Client:
            case CA.Core.Certificates.CertificateType.Server:
                this.CertificateTypeString = Resources.CertificateManagement_CertificateType_ClientServer;
                break;
                
            // Signing and root certificates are both labelled as CA.
            case CA.Core.Certificates.CertificateType.Signing:
            case CA.Core.Certificates.CertificateType.Root:
                this.CertificateTypeString = Resources.CertificateManagement_CertificateType_CA;
                break;

            default:
                // An unlisted type is treated as a programming error and fails construction rather
                // than showing an empty label.
                throw Asserter.FailException(Txt.I($"Invalid certificate type: {this.CertificateType}"));
        }
    }

    private void ValidityPeriodStatusChanged()
    {
        // AboutToExpire gets the info icon, while NotValidYet and Expired share the invalid icon
        // with different tooltips. Valid and any other status clear both values, which matches
        // HasValidityPeriodWarning being false only for Valid.
        if (this.ValidityPeriodStatus == CertificateValidityPeriodStatusDto.AboutToExpire)
        {
            this.ValidityPeriodIconTemplate = IconKeys.InfoIconTemplate;
            this.ValidityPeriodWarningMessage = Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip;
        }
        else if (this.ValidityPeriodStatus == CertificateValidityPeriodStatusDto.NotValidYet)
        {
            this.ValidityPeriodIconTemplate = IconKeys.CertificateInvalidIconTemplate;
            this.ValidityPeriodWarningMessage = Resources.CertificateManagement_CertificateBeforeValidityPeriod_ToolTip;
        }
        else if (this.ValidityPeriodStatus == CertificateValidityPeriodStatusDto.Expired)
        {
            this.ValidityPeriodIconTemplate = IconKeys.CertificateInvalidIconTemplate;
            this.ValidityPeriodWarningMessage = Resources.CertificateManagement_CertificateExpired_ToolTip;
        }
        else
        {
            this.ValidityPeriodIconTemplate = string.Empty;
            this.ValidityPeriodWarningMessage = string.Empty;
        }
    }
}

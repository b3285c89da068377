/*
 * Presents one certificate row in the delete dialog, built from a list of DTOs, and takes every
 * displayed value from the first DTO only. The constructor fills the type label, the validity icon
 * and the validity tooltip once, through Set, so later reads return those stored values, and
 * nothing in this class recomputes them. The list must hold at least one DTO: with an empty list,
 * First() throws InvalidOperationException inside the constructor. IsChecked is the only value
 * meant to change afterwards, and GetFilterableObjects hands the display texts to text filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CA.Core.Text;
using Client.Management.Certificates.Private;
using Client.Themes.Svg;
using WindowsClientApi.DeviceHandling.Certificates;
using Client.Properties;

namespace Client.Management.Certificates.Delete
{
  public class CertificateViewModel : ViewModelBase, IFilterable
  {
    /// <summary>
    /// CertificateDtos must be assigned before the two calls below, because both of them read
    /// FirstDto.
    /// </summary>
    public CertificateViewModel(IReadOnlyList<Dot1XCertificateDto> dtos)
    {
      CertificateDtos = dtos;
      UpdateCertificateTypeString();
      ValidityPeriodStatusChanged();
    }

    public IReadOnlyList<Dot1XCertificateDto> CertificateDtos { get; }

    public CertificateType CertificateType
    {
      get { return Converter.ToCertificateType(FirstDto.CertificateType); }
    }

    public string CertificateTypeString
    {
      get { return Get<string>(); } 
      set { Set(value); }
    }

    public string IssuedBy
    {
      get
      {
        // A null, empty or whitespace-only issuer shows the shared unspecified resource text.
        // Filtering then matches against that text.
        return !string.IsNullOrWhiteSpace(FirstDto.Issuer) ? FirstDto.Issuer : Resources.CertificateManagement_Unspecified;
      }
    }

    public string IssuedTo
    {
      get
      {
        return !string.IsNullOrWhiteSpace(FirstDto.Subject) ? FirstDto.Subject : Resources.CertificateManagement_Unspecified;
      }
    }

    public DateTime ValidTo
    {
      get
      {
        return FirstDto.ValidTo;
      }
    }

    public bool IsChecked
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public CertificateValidityPeriodStatusDto ValidityPeriodStatus
    {
      get { return FirstDto.ValidityPeriodStatus; }
    }

    public bool HasValidityPeriodWarning
    {
      // True for every status other than Valid, so AboutToExpire, Invalid and Expired all count as
      // warnings.
      get { return ValidityPeriodStatus != CertificateValidityPeriodStatusDto.Valid; }
    }

    public string ValidityPeriodIconTemplate
    {
      get { return Get<string>(); }
      set { Set(value); }
    }

    public string ValidityPeriodWarningMessage
    {
      get { return Get<string>(); }
      private set { Set(value); }
    }

    private Dot1XCertificateDto FirstDto
    {
      get
      {
        return CertificateDtos.First();
      }
    }

    /// <summary>
    /// Returns four values in a fixed order: issuer text, subject text, ValidTo as a boxed
    /// DateTime, and the localized type label. A missing issuer therefore gives the fallback text
    /// rather than null.
    /// </summary>
    public object[] GetFilterableObjects()
    {
      var filterableObjects = new List<object>();
      filterableObjects.AddRange(new object[]
      {
        IssuedBy,
        IssuedTo,
        ValidTo,
        CertificateTypeString,
      });
      return filterableObjects.ToArray();
    }

    /// <summary>
    /// Maps the converted type to its localized label. A type outside the six listed cases throws,
    /// and because this runs in the constructor, no view model can be built for such a type.
    /// </summary>
    private void UpdateCertificateTypeString()
    {
      switch (CertificateType)
      {
        case CertificateType.Client:
          CertificateTypeString = Resources.CertificateManagement_CertificateType_Client;
          break;
        case CertificateType.Server:
          CertificateTypeString = Resources.CertificateManagement_CertificateType_Server;
          break;
        case CertificateType.ClientServer:
          CertificateTypeString = Resources.CertificateManagement_CertificateType_ClientServer;
          break;
        case CertificateType.ExternallyInstalledCS:
          CertificateTypeString = Resources.CertificateManagement_CertificateType_ExternallyInstalledCS;
          break; 
        case CertificateType.CA:
          CertificateTypeString = Resources.CertificateManagement_CertificateType_CA;
          break;
        case CertificateType.ExternallyInstalledCA:
          CertificateTypeString = Resources.CertificateManagement_CertificateType_ExternallyInstalledCA;
          break;
        default:
          throw Asserter.FailException(Txt.I($"Invalid certificate type: {CertificateType}"));
      }
    }

    private void ValidityPeriodStatusChanged()
    {
      // AboutToExpire gives the general warning icon with the about-to-expire tooltip. Invalid and
      // Expired share the invalid-certificate icon and differ only in their tooltip.
      if (ValidityPeriodStatus == CertificateValidityPeriodStatusDto.AboutToExpire)
      {
        ValidityPeriodIconTemplate = ConstantIconKeys.WarningIconTemplate;
        ValidityPeriodWarningMessage = Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip;
      }
      else if (ValidityPeriodStatus == CertificateValidityPeriodStatusDto.Invalid)
      {
        ValidityPeriodIconTemplate = IconKeys.CertificateInvalidIconTemplate;
        ValidityPeriodWarningMessage = Resources.CertificateManagement_CertificateBeforeValidityPeriod_ToolTip;
      }
      else if (ValidityPeriodStatus == CertificateValidityPeriodStatusDto.Expired)
      {
        ValidityPeriodIconTemplate = IconKeys.CertificateInvalidIconTemplate;
        ValidityPeriodWarningMessage = Resources.CertificateManagement_CertificateExpired_ToolTip;
      }
      else
      {
        // Valid, and any status not matched above, clears both the icon and the message to empty
        // strings.
        ValidityPeriodIconTemplate = string.Empty;
        ValidityPeriodWarningMessage = string.Empty;
      }
    }
  }
}

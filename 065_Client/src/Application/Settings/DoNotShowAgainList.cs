/*
 * Plain settings holder of six independent boolean flags, all false by default, one for each
 * warning or info prompt that can be suppressed.
 */
namespace Client.Application.Settings;

public class DoNotShowAgainList
{
  public bool IsDeviceMaintenanceWarningSuppressed { get; set; }
  public bool IsDeviceHttpsEnableWarningSuppressed { get; set; }
  public bool IsInvalidCertificateWarningSuppressed { get; set; }
  public bool IsSetConfigurationAdvancedWarningSuppressed { get; set; }
  public bool IsDeviceWarrantyLoginInfoSuppressed { get; set; }
  public bool IsImageConfigurationSettingsWarningSuppressed { get; set; }
}

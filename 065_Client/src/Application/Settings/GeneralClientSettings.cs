/*
 * General client settings, written to XML under a root element named General, with each property
 * mapped to its own element and the class registered as a single instance. The constructor sets
 * the defaults a new instance starts with: crash restart on, help zoom 100 and last opened file
 * version "0.0". LatestOpenedClientFileVersion is read and written through the base class Get/Set
 * store, while the other properties are plain auto-properties.
 */
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Client.Common.Settings;

namespace Client.Application.Settings;

[SingleInstance]
[XmlRoot("General")]
[Telvonex.Core.DependencyInjection.AcsOnly]
public class GeneralClientSettings : ClientSettingsBase, IGeneralClientSettings
{
  public GeneralClientSettings()
  {
    AutomaticCrashRestart = true;
    HelpZoomLevel = 100;
    LatestOpenedClientFileVersion = "0.0";
  }

  [XmlElement("AutomaticCrashRestart")]
  [TelemetrySettingsProperty("AutomaticCrashRestart", true)]
  public bool AutomaticCrashRestart { get; set; }

  [XmlElement("HelpZoomLevel")]
  public int HelpZoomLevel { get; set; }

  [XmlElement("WMIMonitoringDisabled")]
  [TelemetrySettingsProperty("WMIMonitoringDisabled", false)]
  public bool WMIMonitoringDisabled { get; set; }

  /// <summary>
  /// The property name differs from its XML element name, so the element name LicensePortalUrl is
  /// what stored files must contain.
  /// </summary>
  [XmlElement("LicensePortalUrl")]
  public string LicensePortalAddress { get; set; }

  [XmlElement("SystemDescriptionPath")]
  public string SystemDescriptionPath { get; set; }

  [XmlElement("LatestOpenedClientFileVersion")]
  public string LatestOpenedClientFileVersion
  {
    get => Get<string>();
    set => Set(value);
  }

  [XmlElement("IsUsingConfigurationMenuCompactMode")]
  public bool IsUsingConfigurationMenuCompactMode { get; set; }

  [XmlElement("IsUsingLogMenuCompactMode")]
  public bool IsUsingLogMenuCompactMode { get; set; }
}

/*
 * Holds everything known about one setup run: times, versions, language settings, user choices,
 * consent flags and paths. Each value is set once through the constructor, and only ComputerName
 * can change afterwards. Program reads it to build telemetry properties and to find the log file
 * it waits on.
 */
namespace Setup.CustomActions.Data;

using System;

public class TelemetryData
{
    /// <summary>
    /// Arguments are stored unchanged with no validation, so nulls pass straight through.
    /// Positional callers must follow this list, in which previousVersion comes before
    /// productVersionText.
    /// </summary>
    public TelemetryData(
      DateTime startTime,
      Version setupVersion,
      Version previousVersion,
      string productVersionText,
      string installerType,
      bool isUpgrade,
      string selectedLanguage,
      string installPath,
      bool isDesktopShortcutSelected,
      bool isFirewallExceptionsAllowed,
      bool isDisableTlsAllowed,
      bool isTelemetryAllowed,
      string logFilePath,
      bool isMultiClient,
      int userLanguageLcid,
      int systemWideLanguageLcid,
      string logonUserName,
      Guid productCode,
      string existingTelemetryUserId,
      bool isAcsClientRunning,
      bool isAcsServiceRunning,
      bool isExistingTelemetryConsentGiven,
      string productName,
      int uiLevel,
      int productLanguage,
      string installationTypeRunning,
      string computerName)
    {
        this.StartTime = startTime;
        this.SetupVersion = setupVersion;
        this.ProductVersionText = productVersionText;
        this.PreviousVersion = previousVersion;
        this.InstallerType = installerType;
        this.IsUpgrade = isUpgrade;
        this.SelectedLanguage = selectedLanguage;
        this.InstallPath = installPath;
        this.IsDesktopShortcutSelected = isDesktopShortcutSelected;
        this.IsFirewallExceptionsAllowed = isFirewallExceptionsAllowed;
        this.IsDisableTlsAllowed = isDisableTlsAllowed;
        this.IsTelemetryAllowed = isTelemetryAllowed;
        this.LogFilePath = logFilePath;
        this.IsMultiClient = isMultiClient;
        this.UserLanguageLcid = userLanguageLcid;
        this.SystemWideLanguageLcid = systemWideLanguageLcid;
        this.LogonUserName = logonUserName;
        this.ExistingTelemetryUserId = existingTelemetryUserId;
        this.ProductCode = productCode;
        this.IsAcsClientRunning = isAcsClientRunning;
        this.IsAcsServiceRunning = isAcsServiceRunning;
        this.IsExistingTelemetryConsentGiven = isExistingTelemetryConsentGiven;
        this.ProductName = productName;
        this.UILevel = uiLevel;
        this.ProductLanguage = productLanguage;
        this.InstallationTypeRunning = installationTypeRunning;
        this.ComputerName = computerName;
    }

    /// <summary>
    /// The only settable property; Program sends it only when it is non-empty.
    /// </summary>
    public string ComputerName { get; set; }

    /// <summary>
    /// Subtracted from the end time to get TotalElapsedTime, and sent in the yyyy-MM-ddTHH:mm:ssZ
    /// format without conversion.
    /// </summary>
    public DateTime StartTime { get; }

    public string InstallerType { get; }

    public Version SetupVersion { get; }

    public string ProductVersionText { get; }

    /// <summary>
    /// Must be non-null whenever IsUpgrade is true, because Program calls ToString on it for
    /// upgrades.
    /// </summary>
    public Version PreviousVersion { get; }

    public bool IsUpgrade { get; }

    public string SelectedLanguage { get; }

    public string InstallPath { get; }

    public bool IsDesktopShortcutSelected { get; }

    public bool IsFirewallExceptionsAllowed { get; }

    public bool IsDisableTlsAllowed { get; }

    /// <summary>
    /// Gates all sending in Program: when false, parsing and telemetry are skipped entirely.
    /// </summary>
    public bool IsTelemetryAllowed { get; }

    public bool IsMultiClient { get; }

    /// <summary>
    /// The MSI log that Program waits on until it can be opened exclusively, and then parses.
    /// </summary>
    public string LogFilePath { get; }

    public int UserLanguageLcid { get; }

    public int SystemWideLanguageLcid { get; }

    public string LogonUserName { get; }

    public Guid ProductCode { get; }

    public string ExistingTelemetryUserId { get; }

    public bool IsAcsClientRunning { get; }

    public bool IsAcsServiceRunning { get; }

    public bool IsExistingTelemetryConsentGiven { get; }

    public string ProductName { get; }

    /// <summary>
    /// Program reports a silent installation for any value other than 5.
    /// </summary>
    public int UILevel { get; }

    public int ProductLanguage { get; }

    /// <summary>
    /// Used as the event name, and compared case-insensitively with "Installation" to decide
    /// whether option flags are added.
    /// </summary>
    public string InstallationTypeRunning { get; }
}

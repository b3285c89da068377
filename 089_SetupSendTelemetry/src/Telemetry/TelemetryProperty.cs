namespace Setup.SendTelemetry.Telemetry;

/// <summary>
/// Property names of the installation event.
/// </summary>
internal enum TelemetryProperty
{
    ComputerName,
    CurrentVersion,
    ExitCode,
    FreeSpaceInMB,
    InstallPath,
    InstallationMode,
    InstallationResult,
    InstallationType,
    IsAcsClientRunning,
    IsAcsServiceRunning,
    IsDesktopShortcutSelected,
    IsDisableTlsAllowed,
    IsFirewallExceptionsAllowed,
    IsMultiClient,
    IsSilentInstallation,
    IsTelemetryAllowed,
    IsUpgrade,
    LogonUserName,
    NetVersion,
    OperatingSystem,
    PreviousVersion,
    ProductLanguage,
    ProductName,
    SelectedLanguage,
    SetupEndDateTime,
    SetupResultTypeMessage,
    SetupStartDateTime,
    SystemWideLanguageLcid,
    TotalElapsedTime,
    UILevel,
    UserLanguageLcid,
}

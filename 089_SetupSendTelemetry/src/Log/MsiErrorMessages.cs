namespace Setup.SendTelemetry.Log;

using System.Globalization;

/// <summary>
/// Texts of the Windows Installer exit codes a setup ends with.
/// </summary>
internal static class MsiErrorMessages
{
    public static string GetErrorMessage(int exitCode) => exitCode switch
    {
        -1 => "Unknown: the installer log has no exit code",
        0 => "The installation completed successfully",
        1602 => "The user cancelled the installation",
        1603 => "A fatal error occurred during the installation",
        1618 => "Another installation is already in progress",
        1638 => "Another version of this product is already installed",
        1641 => "The installer initiated a restart",
        3010 => "A restart is required to complete the installation",
        _ => string.Format(CultureInfo.InvariantCulture, "The installer ended with error {0}", exitCode),
    };
}

namespace Setup.SendTelemetry.Information;

/// <summary>
/// Where a build is meant to run, read from its version.
/// </summary>
internal enum Environments
{
    Unknown,
    Development,
    Testing,
    Production,
}

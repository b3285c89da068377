namespace Setup.SendTelemetry.Log;

using System.Collections.Generic;

/// <summary>
/// What the installer log tells: the installer's exit code (-1 when the log doesn't say) and the failed actions.
/// </summary>
internal class MsiLogData
{
    public int ExitCode { get; set; } = -1;

    public List<MsiErrorData> Errors { get; } = new();
}

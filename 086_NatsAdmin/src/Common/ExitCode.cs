namespace NatsAdmin.Common;

/// <summary>
/// These are process exit codes and must stay stable for whatever starts the process.
/// </summary>
internal class ExitCode
{
    /// <summary>Normal exit.</summary>
    public static int Success => 0;

    /// <summary>Unknown or unexpected error.</summary>
    public static int GeneralError => 1;

    /// <summary>
    /// Failure during startup.
    /// </summary>
    public static int StartUpError => 2;
}

namespace ServiceControl.Process
{
    /// <summary>
    /// Outcome of a console command (ServiceCommands): exit code 0, any other exit code, or the UAC prompt cancelled.
    /// </summary>
    public enum ServiceCommandResult
    {
        Success,
        Failed,
        UacCanceled
    }
}

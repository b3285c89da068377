namespace WindowsClientApi.Services.InstallationVerifier
{
    /// <summary>
    /// Not a DataContract; values default to 0 upward in declaration order, so reordering changes
    /// numbers.
    /// </summary>
    public enum InstallationVerifierState
    {
        Ready,
        Preparing,
        Running,
        Deploying,
        Canceling,
        Canceled,
        Passed,
        NotPassed,
        Failed,
        Cleaning,
        Report,
        Unknown,
        Pending,

        // Named by the client's callers (the other generation of this enum):
        Finished,
        NotStarted,
        Retrying,
        Starting,
        Suspended,
    }
}

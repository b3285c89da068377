namespace SetupActions;

/// <summary>
/// Exit codes of the verbs: 0 for success, 1 for failure.
/// </summary>
internal enum ProcessReturnCode
{
    Success = 0,

    Failure = 1
}

/*
 * Outcome of a restore: whether it succeeded and how long it took.
 */
namespace DatabaseManagement.Backup;

public class RestoreResult
{
    public bool Success { get; set; }

    public TimeSpan Elapsed { get; set; }
}

/*
 * One asynchronous cleanup operation that callers can cancel through a token.
 */
namespace DatabaseManagement.Logs;

public interface IPostgreSqlLogCleanup
{
    Task CleanupAsync(CancellationToken ct);
}

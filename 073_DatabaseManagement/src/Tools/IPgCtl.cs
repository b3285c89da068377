namespace DatabaseManagement.Tools;

internal interface IPgCtl
{
    Task<int> StartAsync(CancellationToken ct);

    Task StopAsync(CancellationToken ct);

    Task<int?> GetPostgreSqlProcessIdOrDefaultAsync(CancellationToken ct);
}

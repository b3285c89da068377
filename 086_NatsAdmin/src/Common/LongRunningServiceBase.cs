namespace NatsAdmin.Common;

/// <summary>
/// Start and stop of a long-running service; the stop gets a token that ends waiting after
/// <see cref="StopTimeout"/>.
/// </summary>
public abstract class LongRunningServiceBase : ILongRunningService
{
    protected virtual TimeSpan StopTimeout => TimeSpan.FromSeconds(30);

    public Task StartAsync(CancellationToken ct) => StartServiceAsync(ct);

    public async Task StopAsync()
    {
        using CancellationTokenSource stopTimeoutCts = new(StopTimeout);
        await StopServiceAsync(stopTimeoutCts.Token);
    }

    protected abstract Task StartServiceAsync(CancellationToken ct);

    protected abstract Task StopServiceAsync(CancellationToken ct);
}

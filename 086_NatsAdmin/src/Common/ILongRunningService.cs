/*
 * Contract for a service that is started with a cancellation token and stopped asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.Common;

public interface ILongRunningService
{
    Task StartAsync(CancellationToken ct);
    Task StopAsync();
}

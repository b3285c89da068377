using System.Collections.Concurrent;
using System.Diagnostics;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Metrics.Services;

public interface IResourceMetrics
{
    Task StartAsync(CancellationToken stoppingToken);

    Task StopAsync(CancellationToken cancellationToken);

    TaskCompletionSource<bool> CleanupCompleted { get; }
}

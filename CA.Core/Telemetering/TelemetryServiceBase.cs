using System;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Lifecycle;

namespace CA.Core.Telemetering
{
    /// <summary>
    /// The program's periodic telemetry: once started, the derived class's batch is sent a while after the start and
    /// then once a day, until the program stops it. The short pause spreads the sends of one batch apart.
    /// </summary>
    public abstract class TelemetryServiceBase : ITelemetryService, IAsyncStoppableService
    {
        private static readonly TimeSpan FirstDelay = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan Interval = TimeSpan.FromDays(1);
        private static readonly TimeSpan ShortDelay = TimeSpan.FromSeconds(2);

        private CancellationTokenSource cancellation;
        private Task running = Task.CompletedTask;

        public void Start()
        {
            if (cancellation != null)
            {
                return;
            }

            cancellation = new CancellationTokenSource();
            running = RunAsync(cancellation.Token);
        }

        public async Task StopAsync()
        {
            cancellation?.Cancel();
            try
            {
                await running.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }

            cancellation?.Dispose();
            cancellation = null;
        }

        public abstract Task CallTelemetryMethodsAsync(CancellationToken ct);

        protected static Task ShortDelayAsync(CancellationToken ct)
        {
            return Task.Delay(ShortDelay, ct);
        }

        private async Task RunAsync(CancellationToken ct)
        {
            await Task.Delay(FirstDelay, ct).ConfigureAwait(false);
            while (!ct.IsCancellationRequested)
            {
                if (Telemetry.IsEnabled)
                {
                    await CallTelemetryMethodsAsync(ct).ConfigureAwait(false);
                }

                await Task.Delay(Interval, ct).ConfigureAwait(false);
            }
        }
    }
}

/*
 * Bundles one camera's PTZ state: a cancellation source for its actions, a throttler that runs one
 * task at a time, and a camera timer.
 */
using Telvonex.Core.Threading;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz.Private;

internal class PtzCommandHandler : IDisposable
{
    public PtzCommandHandler(CameraModel camera)
    {
        Cts = new CancellationTokenSource();
        Throttler = new TaskThrottler(maxConcurrency: 1);
        Timer = new CameraTimer(camera);
    }

    public CancellationTokenSource? Cts { get; set; }

    public TaskThrottler Throttler { get; }
    public CameraTimer? Timer { get; private set; }

    /// <summary>
    /// Stops the timer and cancels pending actions before disposing both.
    /// </summary>
    public void Dispose()
    {
        Timer!.Stop();
        Cts!.Cancel();

        Timer.Dispose();
        Cts.Dispose();

        Timer = null;
        Cts = null;
    }
}

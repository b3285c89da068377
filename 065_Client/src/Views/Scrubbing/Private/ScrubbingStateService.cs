/*
 * Tracks whether one tab is scrubbing through recordings and forwards start, frame updates and
 * stop to the aggregated scrubbing service. A non-forced stop is delayed: after about 1 second it
 * asks for a stream position update, then waits another 0.8 seconds before stopping. A start
 * arriving within that window cancels the pending stop, so scrubbing simply continues. syncLock
 * guards both IsScrubbing and the CancellationTokenSource of the pending stop. The events other
 * than the delayed stream-position request are raised while the lock is held.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Common.Cameras.Data;
using Client.Recording.Scrubbing;

namespace Client.Views.Scrubbing.Private
{
  internal class ScrubbingStateService : IScrubbingStateService
  {
    private readonly IAggregatedScrubbingService scrubbingService;
    private CancellationTokenSource cts;
    private readonly object syncLock = new object();

    public ScrubbingStateService(IAggregatedScrubbingService scrubbingService)
    {
      this.scrubbingService = scrubbingService;
    }

    public event EventHandler<EventArgs<bool>> IsScrubbingChanged;
    public event EventHandler UpdateStreamPositionRequested;

    public bool IsScrubbing { get; private set; }

    public Guid TabId { get; set; }

    /// <summary>
    /// This resets the state without calling StopScrubbing and without raising IsScrubbingChanged.
    /// </summary>
    public void Clear()
    {
      lock (syncLock)
      {
        cts?.Cancel();
        cts?.Dispose();
        cts = null;
        IsScrubbing = false;
      }
    }

    public void UpdatePosition(DateTime pos, DateTime end, int zoomFactor)
    {
      lock (syncLock)
      {
        if (IsScrubbing == false)
          return;

        scrubbingService.UpdateFrame(pos, end, zoomFactor, TabId);
      }
    }

    public void SetScrubbingStarted(IReadOnlyList<CameraModel> cameras)
    {
      lock (syncLock)
      {
        cts?.Cancel();
        cts?.Dispose();
        cts = null;

        // If a delayed stop was just cancelled, scrubbing is still on, so the service is not
        // started a second time.
        if (IsScrubbing)
          return;

        IsScrubbing = true;

        scrubbingService.StartScrubbing(cameras, TabId);

        IsScrubbingChanged?.Invoke(this, new EventArgs<bool>(true));
      }
    }

    public void SetScrubbingStopped(bool forceStop = false)
    {
      lock (syncLock)
      {
        if (IsScrubbing == false)
          return;

        cts?.Cancel();
        cts?.Dispose();
        cts = null;

        // forceStop skips both delays and runs the same steps at once, in the same order.
        if (forceStop == false)
        {
          cts = new CancellationTokenSource();
          var ct = cts.Token;

          // The tab id is captured now, so changing TabId during the delay does not redirect the
          // stop.
          StopScrubbingAsync(TabId, ct).FailOnFaulted();
        }
        else
        {
          UpdateStreamPositionRequested?.Invoke(this, EventArgs.Empty);

          IsScrubbing = false;
          scrubbingService.StopScrubbing(TabId);

          IsScrubbingChanged?.Invoke(this, new EventArgs<bool>(false));
        }
      }
    }

    private async Task StopScrubbingAsync(Guid tabId, CancellationToken ct)
    {
      try
      {
        if (ct.IsCancellationRequested)
        {
          return;
}

        await Task.Delay(1000, ct);

        UpdateStreamPositionRequested?.Invoke(this, EventArgs.Empty);
        
        // (VIX-19895): Wait after telling the stream to regain live playback position before stopping scrubbing
        // or there may be a hang when scrubbing is stopped
        await Task.Delay(800, ct);

        lock (syncLock)
        {
          // The check is repeated under the lock because Clear or a new start may cancel the token
          // after the delay completes but before the lock is taken.
          if (IsScrubbing == false || ct.IsCancellationRequested)
          {
            return;
          }

          IsScrubbing = false;
          scrubbingService.StopScrubbing(tabId);

          IsScrubbingChanged?.Invoke(this, new EventArgs<bool>(false));
        }
      }
      catch (OperationCanceledException)
      {
        // ignore
      }
    }
  }
}

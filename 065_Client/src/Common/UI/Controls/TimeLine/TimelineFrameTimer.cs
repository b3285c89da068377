using System;
using System.Diagnostics;
using Client.Common.UI.Controls.TimeLine.Private;

namespace Client.Common.UI.Controls.TimeLine;

/// <summary>
/// Measures draw timing for one timeline instance.
/// </summary>
public sealed class TimelineFrameTimer
{
    private const int IdleTicksBeforeSettled = 2;
    private const int MaxTicksWaitingForFirstDraw = 30;
    private const int MaxBurstTicks = 120;

    private readonly ITimelineFrameTickSource tickSource;
    private readonly Stopwatch stopwatch = new();
    private bool isEnabled;
    private bool isSubscribed;
    private bool isMeasuring;
    private bool hasDrawnSinceTick;
    private bool hasDrawnAtAll;
    private int idleTicks;
    private int burstTicks;
    private double settledDuration;
    private double pendingLayoutDuration;
    private double pendingDrawDuration;

    /// <summary>
    /// Initializes a timeline frame timer that uses WPF rendering callbacks.
    /// </summary>
    public TimelineFrameTimer()
        : this(new CompositionTargetFrameTickSource())
    {
    }

    /// <summary>
    /// Initializes a timeline frame timer with a custom tick source.
    /// </summary>
    /// <param name="tickSource">Tick source used to observe render passes.</param>
    internal TimelineFrameTimer(ITimelineFrameTickSource tickSource)
    {
        this.tickSource = tickSource;
    }

    /// <summary>
    /// Occurs when a measured draw burst is published.
    /// </summary>
    public event EventHandler? Measured;

    /// <summary>
    /// Gets or sets whether frame draw-time probing is enabled.
    /// </summary>
    public bool IsEnabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled == value)
                return;

            isEnabled = value;
            if (!isEnabled)
            {
                // Turning the timer off ends any running burst and clears the published values;
                // turning it on starts nothing until the next invalidation.
                Stop();
                ResetMeasurements();
            }
        }
    }

    /// <summary>
    /// Gets the last measured draw burst duration in milliseconds.
    /// </summary>
    public double RenderDuration { get; private set; }

    /// <summary>
    /// Gets the last measured layout-pass duration in milliseconds.
    /// </summary>
    public double LayoutDuration { get; private set; }

    /// <summary>
    /// Gets the last measured callback draw duration in milliseconds.
    /// </summary>
    public double DrawDuration { get; private set; }

    /// <summary>
    /// Gets the last measured WPF composition duration in milliseconds.
    /// </summary>
    public double CompositionDuration { get; private set; }

    /// <summary>
    /// Notifies the timer that render state was invalidated.
    /// </summary>
    public void NotifyInvalidated()
    {
        // A second invalidation during a burst neither restarts the stopwatch nor clears the
        // accumulated durations.
        if (!IsEnabled || isMeasuring)
            return;

        isMeasuring = true;
        hasDrawnSinceTick = false;
        hasDrawnAtAll = false;
        idleTicks = 0;
        burstTicks = 0;
        settledDuration = 0;
        pendingLayoutDuration = 0;
        pendingDrawDuration = 0;
        stopwatch.Restart();
        Subscribe();
    }

    /// <summary>
    /// Notifies the timer that a draw callback started.
    /// </summary>
    public void NotifyDrawStarted()
    {
        if (!IsEnabled)
            return;

        // A draw with no prior invalidation still starts a burst; during a running burst this call
        // does nothing.
        NotifyInvalidated();
        if (!hasDrawnAtAll)
            pendingLayoutDuration = stopwatch.Elapsed.TotalMilliseconds;
        hasDrawnSinceTick = true;
        hasDrawnAtAll = true;
        idleTicks = 0;
    }

    /// <summary>
    /// Notifies the timer that draw callback completed.
    /// </summary>
    /// <param name="milliseconds">Draw callback duration in milliseconds.</param>
    public void NotifyDrawCompleted(double milliseconds)
    {
        if (!IsEnabled || !isMeasuring)
            return;

        pendingDrawDuration += milliseconds;
    }

    private void Subscribe()
    {
        if (isSubscribed)
            return;

        isSubscribed = true;
        tickSource.Tick += OnTick;
    }

    private void Unsubscribe()
    {
        if (!isSubscribed)
            return;

        isSubscribed = false;
        tickSource.Tick -= OnTick;
    }

    private void OnTick(object? sender, EventArgs args)
    {
        // A tick after the burst has ended only detaches from the tick source.
        if (!isMeasuring)
        {
            Stop();
            return;
        }

        burstTicks++;

        if (hasDrawnSinceTick)
        {
            hasDrawnSinceTick = false;
            idleTicks = 0;
            // A timeline that draws on every tick never goes idle, so the burst is cut off after
            // 120 ticks and published with its elapsed time so far.
            if (burstTicks >= MaxBurstTicks)
                Publish(stopwatch.Elapsed.TotalMilliseconds);
            return;
        }

        if (!hasDrawnAtAll)
        {
            // If no draw comes within 30 ticks of invalidation, the burst is dropped without
            // publishing and the previous results stay.
            if (burstTicks >= MaxTicksWaitingForFirstDraw)
                Stop();
            return;
        }

        idleTicks++;
        if (idleTicks == 1)
            settledDuration = stopwatch.Elapsed.TotalMilliseconds;

        // With IdleTicksBeforeSettled at 2, one quiet tick is not enough; a draw on the next tick
        // resets the idle count and the burst goes on.
        if (idleTicks < IdleTicksBeforeSettled)
            return;

        Publish(settledDuration);
    }

    private void Publish(double burstDuration)
    {
        LayoutDuration = pendingLayoutDuration;
        DrawDuration = pendingDrawDuration;
        // Layout and draw are timed separately, so composition is whatever remains of the burst;
        // it is clamped at zero because the two parts can add up to more than the burst span.
        CompositionDuration = Math.Max(0, burstDuration - pendingLayoutDuration - pendingDrawDuration);
        RenderDuration = LayoutDuration + DrawDuration + CompositionDuration;
        // Stop runs before the event so that a handler calling NotifyInvalidated can start a new
        // burst.
        Stop();
        Measured?.Invoke(this, EventArgs.Empty);
    }

    private void ResetMeasurements()
    {
        RenderDuration = 0;
        LayoutDuration = 0;
        DrawDuration = 0;
        CompositionDuration = 0;
    }

    private void Stop()
    {
        stopwatch.Stop();
        isMeasuring = false;
        Unsubscribe();
    }
}

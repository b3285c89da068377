/*
 * Tracks one hotspot item shown in a view. It keeps a countdown of seconds until the item should
 * close, and it turns the view's countdown display and flash border on or off to match. The
 * countdown runs only after the action has ended, while the item is not expanded to a single view,
 * and while it is not paused. The caller drives it by checking CanDecrement and calling
 * DecrementCountdown repeatedly. ReachedEndOfLife is raised when the count reaches zero or the
 * view asks to close. The View setter moves event subscriptions from one view to the next, and
 * Dispose removes them all.
 */
namespace Client.Views.HotSpot;

using System;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;

internal class DynamicHotspotItemHandler : IDisposable
{
    /// <summary>
    /// Threshold for showing the countdown: it becomes visible only once SecondsUntilClose is at or
    /// below this value, unless the item is paused.
    /// </summary>
    private readonly int secondsLeftBeforeCountdownIsShown;
    /// <summary>
    /// Guards the counter change and the disposed flag shared by DecrementCountdown, ResetCountdown
    /// and Dispose.
    /// </summary>
    private readonly object syncRoot = new();

    /// <summary>
    /// Time of construction or of the last ResetCountdown; CanDecrement refuses until one second
    /// has passed since then.
    /// </summary>
    private DateTime creationTime;
    private ViewBase? currentView;
    private int secondsUntilClose;
    private string? actionId;
    private bool isActionEnded;
    private bool isNavigatedToSingleView;
    private bool isPaused;
    /// <summary>
    /// The previous view, remembered while navigated to a single view because it still holds an
    /// expand subscription.
    /// </summary>
    private ViewBase? navigatedSingleView;
    private bool isDisposed;

    public DynamicHotspotItemHandler(
        int id,
        ServerId serverId,
        int durationTime,
        ViewBase view,
        string? actionId,
        int secondsLeftBeforeCountdownIsShown)
    {
        this.Id = id;
        this.ServerId = serverId;
        // Assigned before View so that the View setter pushes this value into the new view.
        this.SecondsUntilClose = durationTime;
        this.View = view;
        this.ActionId = actionId;
        this.creationTime = DateTime.UtcNow;
        this.secondsLeftBeforeCountdownIsShown = secondsLeftBeforeCountdownIsShown;
        // Called after View is assigned, because ShowFlash does nothing without a view.
        this.ShowFlash();
    }

    public event EventHandler? ReachedEndOfLife;

    public event EventHandler<Telvonex.Core.Threading.EventArgs<bool>>? ViewExpandedChanged;

    public int Id { get; set; }

    public ServerId ServerId { get; set; }

    public int SecondsUntilClose
    {
        get
        {
            return this.secondsUntilClose;
        }

        set
        {
            this.secondsUntilClose = value;

            if (this.currentView != null)
            {
                this.currentView.CountdownTime = this.secondsUntilClose;
            }
        }
    }

    public ViewBase? View
    {
        get
        {
            return this.currentView;
        }

        set
        {
            if (this.currentView != null)
            {
                this.currentView.CloseViewRequested -= this.OnCloseViewRequested;
                this.currentView.PauseResumeRequested -= this.OnPauseResumedRequested;

                if (!this.isNavigatedToSingleView)
                {
                    this.currentView.ViewExpandedChanged -= this.OnViewExpandedChanged;
                }
            }

            // While navigated to a single view, the old view keeps its expand subscription and is
            // remembered here, so its collapse event still arrives; OnViewExpandedChanged or
            // Dispose removes that subscription later.
            if (this.isNavigatedToSingleView)
            {
                this.navigatedSingleView = this.currentView;
            }

            this.currentView = value;

            if (this.currentView != null)
            {
                this.currentView.CountdownTime = this.SecondsUntilClose;
                this.TryShowCountdown();
                this.currentView.IsCountdownTimerPaused = this.isPaused;
                this.currentView.ShowCloseButton = true;
                this.currentView.ViewExpandedChanged += this.OnViewExpandedChanged;
                this.currentView.CloseViewRequested += this.OnCloseViewRequested;
                this.currentView.PauseResumeRequested += this.OnPauseResumedRequested;
            }
        }
    }

    public string? ActionId
    {
        get
        {
            return this.actionId;
        }

        set
        {
            this.actionId = value;

            // A null action id means the action is over, which starts the countdown phase.
            if (this.actionId == null)
            {
                this.ActionEnded = true;
                this.TryShowCountdown();
            }
        }
    }

    public bool ActionEnded
    {
        get
        {
            return this.isActionEnded;
        }

        set
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isActionEnded = value;

            if (this.View == null)
            {
                return;
            }

            // While paused, the countdown stays visible whether or not the view is expanded.
            if (this.isPaused)
            {
                this.TryShowCountdown();
                return;
            }

            // Otherwise the countdown shows only for a collapsed view whose action has ended.
            if (!this.View.IsExpanded && this.isActionEnded)
            {
                this.TryShowCountdown();
                return;
            }

            this.HideCountdown();
        }
    }

    public bool CanDecrement
    {
        get
        {
            // Example: half a second after creation this is false even with 30 seconds left.
            return DateTime.UtcNow - this.creationTime >= TimeSpan.FromSeconds(1) && this.secondsUntilClose > 0;
        }
    }

    /// <summary>
    /// Countdown runs only after the action has ended and while not navigated to a single view.
    /// </summary>
    private bool ShowCountdownTime => this.ActionEnded && !this.isNavigatedToSingleView;

    public void DecrementCountdown()
    {
        if (this.isDisposed)
        {
            return;
        }

        // The flash border is cleared on every call, even when paused or when no countdown is
        // running.
        this.HideFlash();

        if (this.isPaused || !this.ShowCountdownTime)
        {
            return;
        }

        lock (this.syncRoot)
        {
            // Checked again under the lock because Dispose may have set the flag after the first
            // check.
            if (this.isDisposed)
            {
                return;
            }

            this.SecondsUntilClose--;

            if (this.currentView != null)
            {
                this.currentView.CountdownTime = this.SecondsUntilClose;
                this.TryShowCountdown();
            }
        }

        // Raised outside the lock; going from 1 to 0 raises it, and so does any later call that
        // leaves the value at or below zero.
        if (this.SecondsUntilClose <= 0)
        {
            this.ReachedEndOfLife?.Invoke(this, EventArgs.Empty);
        }
    }

    public void ResetCountdown(int newDurationTime)
    {
        if (this.isDisposed)
        {
            return;
        }

        // With an action still set, clearing ActionEnded hides the countdown and stops decrements
        // until the action ends again.
        if (this.ActionId != null)
        {
            this.ActionEnded = false;
        }

        lock (this.syncRoot)
        {
            this.SecondsUntilClose = newDurationTime;
        }

        // Restarting the clock makes CanDecrement wait another second before the first decrement.
        this.creationTime = DateTime.UtcNow;
        this.ShowFlash();
        this.TryShowCountdown();
    }

    public void Dispose()
    {
        if (this.isDisposed)
        {
            return;
        }

        // Double-checked so that only one caller performs the teardown.
        lock (this.syncRoot)
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
        }

        Telvonex.Core.Logging.Log.Debug($"DynamicHotspotItemHandler disposed: {this.currentView?.ViewFrame?.Name}");

        if (this.currentView != null)
        {
            this.currentView.ViewExpandedChanged -= this.OnViewExpandedChanged;
            this.currentView.CloseViewRequested -= this.OnCloseViewRequested;
            this.currentView.PauseResumeRequested -= this.OnPauseResumedRequested;
        }

        if (this.navigatedSingleView != null)
        {
            this.navigatedSingleView.ViewExpandedChanged -= this.OnViewExpandedChanged;
        }

        this.currentView = null;
        this.navigatedSingleView = null;
    }

    private bool TryShowCountdown()
    {
        if (this.isDisposed)
        {
            return false;
        }

        if (this.secondsUntilClose <= 0)
        {
            this.HideCountdown();
            return false;
        }

        // Example: with a threshold of 10 and 15 seconds left, 10 < 15 hides the countdown; at 10
        // seconds or fewer it is shown.
        if (this.secondsLeftBeforeCountdownIsShown < this.SecondsUntilClose || !this.ShowCountdownTime)
        {
            // A paused item skips the hide and keeps the countdown visible.
            if (!this.isPaused)
            {
                this.HideCountdown();
                return false;
            }
        }

        if (this.View != null)
        {
            this.View.ShowCountdownTime = true;
        }

        return true;
    }

    private void HideCountdown()
    {
        if (this.View != null)
        {
            this.View.ShowCountdownTime = false;
        }
    }

    private void ShowFlash()
    {
        if (this.isDisposed)
        {
            return;
        }

        if (this.View != null)
        {
            this.View.ShowFlashBorder = true;
        }
    }

    private void HideFlash()
    {
        if (this.isDisposed)
        {
            return;
        }

        if (this.View != null)
        {
            this.View.ShowFlashBorder = false;
        }
    }

    private void OnViewExpandedChanged(object? sender, Telvonex.Core.Threading.EventArgs<bool> e)
    {
        if (this.isDisposed)
        {
            return;
        }

        // Expanded: the event is forwarded and the item is marked as navigated, which makes
        // ShowCountdownTime false so decrements stop.
        if (e.Data)
        {
            this.ViewExpandedChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<bool>(true));
            this.isNavigatedToSingleView = true;
            return;
        }

        this.ViewExpandedChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<bool>(false));

        this.isNavigatedToSingleView = false;
        // Back from the single view: the countdown reappears if the action has ended and the item
        // is not paused.
        if (this.isActionEnded && !this.isPaused)
        {
            this.TryShowCountdown();
        }

        // The remembered view no longer needs its subscription once the collapse is seen.
        if (this.navigatedSingleView != null)
        {
            this.navigatedSingleView.ViewExpandedChanged -= this.OnViewExpandedChanged;
        }
    }

    private void OnCloseViewRequested(object? sender, EventArgs e)
    {
        if (this.isDisposed)
        {
            return;
        }

        // A close request ends the item at once, through the same event as reaching zero.
        this.ReachedEndOfLife?.Invoke(this, EventArgs.Empty);
    }

    private void OnPauseResumedRequested(object? sender, EventArgs e)
    {
        if (this.isDisposed)
        {
            return;
        }

        // Each request flips the flag that DecrementCountdown and TryShowCountdown read.
        this.isPaused = !this.isPaused;
    }
}

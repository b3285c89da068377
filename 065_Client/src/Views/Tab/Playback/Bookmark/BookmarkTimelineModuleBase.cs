/*
 * Keeps a timeline's bookmark icons in step with the bookmark cache and with the timeline's
 * cameras and end date. Register subscribes to the events and runs a full refresh. Each full
 * refresh cancels the previous token and creates a new one. Collection changes reuse the current
 * token, so a later full refresh or Unregister cancels them. All updates run on background tasks
 * through one shared throttler. Changes are applied incrementally where possible, and a full
 * rebuild is used otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;

namespace Client.Views.Tab.Playback.Bookmark;

internal abstract class BookmarkTimelineModuleBase : Telvonex.UI.Mvvm.ViewModelBase, ITimelineModule
{
    private readonly IBookmarkCacheService bookmarkCacheService;
    /// <summary>
    /// Full refreshes and incremental cache updates both go through this single throttler, created
    /// with a count of 1.
    /// </summary>
    private readonly TaskThrottler taskThrottler = new(1);

    /// <summary>
    /// Null before Register and after Unregister; BookmarksOnCollectionChanged treats null as
    /// meaning the module is detached and ignores the change.
    /// </summary>
    private CancellationTokenSource? cts;
    private readonly object ctsLock = new();

    protected BookmarkTimelineModuleBase(IBookmarkCacheService bookmarkCacheService)
    {
        this.bookmarkCacheService = bookmarkCacheService;

        Icons = new ConcurrentObservableCollection<TimelineIcon>();
        MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
        FilterTypes = new Dictionary<string, string> { { BookmarkInfo.FilterKey, Resources.Filter_Bookmarks } };
    }

    public ITimelineViewModel TimelineViewModel { get; set; } = default!;

    public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

    public IConcurrentObservableCollection<TimelineIcon> Icons { get; }

    public IDictionary<string, string> FilterTypes { get; }

    /// <summary>
    /// The initial refresh also creates the token source, and incremental cache updates are only
    /// handled once it exists.
    /// </summary>
    public virtual void Register()
    {
        TimelineViewModel.CamerasChanged += OnCamerasChanged;
        TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
        bookmarkCacheService.Bookmarks.CollectionChanged += BookmarksOnCollectionChanged;

        RefreshBookmarkTimelineIcons();
    }

    /// <summary>
    /// The token source is cancelled, disposed and cleared under the lock, so queued work exits
    /// early and later cache events are ignored.
    /// </summary>
    public virtual void Unregister()
    {
        TimelineViewModel.CamerasChanged -= OnCamerasChanged;
        TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
        bookmarkCacheService.Bookmarks.CollectionChanged -= BookmarksOnCollectionChanged;

        lock (ctsLock)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }

    /// <summary>
    /// Cancelling the previous token makes any refresh or incremental update still waiting in the
    /// throttler skip its work; only the newest refresh proceeds.
    /// </summary>
    private void RefreshBookmarkTimelineIcons()
    {
        CancellationToken ct;
        lock (ctsLock)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            ct = cts.Token;
        }

        taskThrottler.Run(() => Task.Run(() =>
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }

            RefreshBookmarkTimelineIconsInternal();
        }, ct), ct).CrashOnFaulted();
    }

    private void RefreshBookmarkTimelineIconsInternal()
    {
        var cameras = TimelineViewModel.Cameras;
        if (cameras == null)
        {
            return; // The module has been detached.
        }

        var newIcons = bookmarkCacheService.Bookmarks.Where(b => IsValidBookmark(cameras, b)).ToList();
        // If the filtered list matches the current icons element for element, the clear and re-add
        // are skipped, avoiding needless collection notifications.
        if (Icons.SequenceEqual(newIcons))
        {
            return;
        }

        Icons.Clear();
        Icons.AddRange(newIcons);
    }

    private bool IsValidBookmark(IReadOnlyList<CameraModel> cameras, BookmarkInfo b)
    {
        // A bookmark is shown only if its camera is on the timeline and the cache service accepts
        // it over the full date range, given the timeline's end date.
        return cameras.Contains(c => new CameraId(c) == b.CameraId) && bookmarkCacheService.IsValidBookmark(cameras, b, DateTime.MinValue, DateTime.MaxValue, TimelineViewModel.EndDate);
    }

    private void OnCamerasChanged(object sender, EventArgs eventArgs)
    {
        RefreshBookmarkTimelineIcons();
    }

    private void TimelineViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only an EndDate change affects validity here, so all other property changes are ignored.
        if (e.PropertyName != nameof(ITimelineViewModel.EndDate))
        {
            return;
        }

        RefreshBookmarkTimelineIcons();
    }

    /// <summary>
    /// The current token is reused rather than replaced, so this update does not cancel a pending
    /// full refresh, but a later refresh cancels it.
    /// </summary>
    private void BookmarksOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        CancellationToken ct;
        lock (ctsLock)
        {
            if (cts == null)
            {
                return; // The module has been detached.
            }
            ct = cts.Token;
        }

        taskThrottler.Run(() => Task.Run(() =>
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var cameras = TimelineViewModel.Cameras;
                    if (cameras == null)
                    {
                        return; // The module has been detached.
                    }

                    // New bookmarks are filtered with the same validity check as a full refresh
                    // and appended without a duplicate check.
                    Icons.AddRange(e.NewItems.Cast<BookmarkInfo>().Where(b => IsValidBookmark(cameras, b)));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems.Cast<BookmarkInfo>())
                    {
                        // Icons are matched to removed bookmarks by camera and by position equal
                        // to the bookmark time; a bookmark with no matching icon is skipped.
                        var removedIcon = Icons.FirstOrDefault(i => i.CameraId == item.CameraId && i.Position == item.Time);
                        if (removedIcon != null)
                        {
                            Icons.Remove(removedIcon);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                // There is no guarantee there are no removes associated with Move or Reset
                case NotifyCollectionChangedAction.Reset:
                    // These actions give no reliable old and new items, so the whole icon set is
                    // rebuilt from the cache.
                    RefreshBookmarkTimelineIconsInternal();
                    break;
                default:
                    // The exception faults the task, which is then handed to CrashOnFaulted.
                    throw new ArgumentOutOfRangeException(nameof(e.Action), e.Action, null);
            }
        }, ct), ct).CrashOnFaulted();
    }
}

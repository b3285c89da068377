/*
 * Keeps a timeline's icon collection in step with the bookmark cache. Only bookmarks for cameras
 * currently on the timeline, and accepted by the cache service up to the timeline's end date, are
 * shown. Register hooks camera changes, EndDate changes and bookmark collection changes, then runs
 * a full refresh. Unregister unhooks them and cancels any pending refresh. Full refreshes and
 * incremental add/remove updates run as background tasks passed through one shared TaskThrottler.
 * Each full refresh replaces the cancellation source, so a queued refresh or update holding an
 * older token skips its work.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;

namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    internal abstract class BookmarkTimelineModuleBase : ViewModelBase, ITimelineModule
    {
        private readonly IBookmarkCacheService bookmarkCacheService;
        /// <summary>
        /// Shared by full refreshes and incremental bookmark updates, constructed with a limit of
        /// 1.
        /// </summary>
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);
        /// <summary>
        /// Replaced on every full refresh. Incremental updates capture its token when their event
        /// arrives, and Unregister cancels it and sets it to null.
        /// </summary>
        private CancellationTokenSource cts;

        protected BookmarkTimelineModuleBase(IBookmarkCacheService bookmarkCacheService)
        {
            this.bookmarkCacheService = bookmarkCacheService;
            Icons = new ConcurrentObservableCollection<TimelineIcon>();
            MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
            FilterTypes = new Dictionary<string, string>{{BookmarkInfo.FilterKey, Resources.Filter_Bookmarks}};
        }

        public ITimelineViewModel TimelineViewModel { get; set; }
        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }
        public IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        public IDictionary<string, string> FilterTypes { get; }

        /// <summary>
        /// TimelineViewModel must be assigned before this runs, since its events are subscribed
        /// here; the initial refresh follows the subscriptions.
        /// </summary>
        public virtual void Register()
        {
            TimelineViewModel.CamerasChanged += OnCamerasChanged;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
            bookmarkCacheService.Bookmarks.CollectionChanged += BookmarksOnCollectionChanged;
            RefreshBookmarkTimelineIcons();
        }

        public virtual void Unregister()
        {
            TimelineViewModel.CamerasChanged -= OnCamerasChanged;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
            bookmarkCacheService.Bookmarks.CollectionChanged -= BookmarksOnCollectionChanged;
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private void RefreshBookmarkTimelineIcons()
        {
            // Cancelling the previous source makes any refresh still queued return without
            // touching Icons, so only the newest request rebuilds the list.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;
            taskThrottler
                .Run(() => Task.Run(() =>
                {
                    // Checked again inside the task because the token can be cancelled after
                    // Task.Run has already started the delegate.
                    if (ct.IsCancellationRequested)
                        return;

                    RefreshBookmarkTimelineIconsInternal();
                }, ct))
                .FailOnFaulted();
        }

        private void RefreshBookmarkTimelineIconsInternal()
        {
            var cameras = TimelineViewModel.Cameras;
            // With no camera list the current icons are left as they are.
            if (cameras == null)
                return;

            var bookmarkTimelineIcons = bookmarkCacheService.Bookmarks
                .Where(b => IsValidBookmark(cameras, b))
                .ToList();

            // Clearing and re-adding is skipped when the filtered bookmarks equal the current
            // icons in the same order. For example, icons [A, B] against filtered [A, B] cause no
            // change, while [B, A] clears and re-adds both.
            if (Icons.SequenceEqual(bookmarkTimelineIcons))
                return;

            Icons.Clear();
            Icons.AddRange(bookmarkTimelineIcons);
        }

        private bool IsValidBookmark(IReadOnlyList<CameraModel> cameras, BookmarkInfo b)
        {
            // A bookmark counts only if its CameraId matches one built from a listed camera and
            // the cache service accepts it over an unbounded date range, given the timeline's end
            // date.
            return cameras.Contains(c => new CameraId(c) == b.CameraId) &&
                   bookmarkCacheService.IsValidBookmark(cameras, b, DateTime.MinValue, DateTime.MaxValue,
                       TimelineViewModel.EndDate);
        }

        private void OnCamerasChanged(object sender, EventArgs eventArgs)
        {
            RefreshBookmarkTimelineIcons();
        }

        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes do not affect which bookmarks are valid, so only EndDate
            // triggers a refresh.
            if (e.PropertyName != nameof(ITimelineViewModel.EndDate))
                return;

            RefreshBookmarkTimelineIcons();
        }

        private void BookmarksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When cts is null, ct is null and the update runs with no cancellation check.
            var ct = cts?.Token;
            taskThrottler
                .Run(() => Task.Run(() =>
                {
                    if (ct?.IsCancellationRequested == true)
                        return;

                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                        {
                            var cameras = TimelineViewModel.Cameras;
                            if (cameras == null)
                                return;

                            Icons.AddRange(e.NewItems.Cast<BookmarkInfo>().Where(b => IsValidBookmark(cameras, b)));
                            break;
                        }
                        case NotifyCollectionChangedAction.Remove:
                            foreach (var item in e.OldItems.Cast<BookmarkInfo>())
                            {
                                // A removed bookmark is matched to an icon by camera id and by the
                                // icon's position equal to the bookmark time; per removed
                                // bookmark, only the first match is removed.
                                var old = Icons.FirstOrDefault(i => i.CameraId == item.CameraId && i.Position == item.Time);
                                if (old != null)
                                    Icons.Remove(old);
                            }
                            break;
                        case NotifyCollectionChangedAction.Replace:
                        case NotifyCollectionChangedAction.Move:
                        case NotifyCollectionChangedAction.Reset:
                            // These actions carry no simple item delta, so the whole list is
                            // recomputed, which itself does nothing if the result is unchanged.
                            RefreshBookmarkTimelineIconsInternal();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(e.Action), e.Action, null);
                    }
                }))
                .FailOnFaulted();
        }
    }
}

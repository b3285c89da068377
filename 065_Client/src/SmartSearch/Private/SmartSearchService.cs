/*
 * Coordinates a smart search across all injected plugins and maintains the shared Results
 * collection. SearchAsync cancels any previous run, creates a fresh token and hands
 * SearchInternalAsync to a throttler. SearchInternalAsync clears Results, attaches plugin events
 * and awaits every plugin together. Plugin results are queued to a batcher whose callback,
 * AddBatchAsync, drops near-duplicates, sets bookmark and export flags and adds the results.
 * Progress events are folded into a weighted percentage. Results and ExportList must be assigned
 * before use, because most members dereference them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Cameras.Data;
using Client.Properties;
using Client.Recording.Export;

namespace Client.SmartSearch.Private
{
    internal class SmartSearchService : Notifier, ISmartSearchService
    {
        /// <summary>
        /// 100 ms equals 1,000,000 ticks; two results whose starts and ends each differ by at most
        /// this amount count as the same result.
        /// </summary>
        private static readonly long TimeTolerance = TimeSpan.FromMilliseconds(100).Ticks;
        private readonly IBookmarkCacheService bookmarkCacheService;
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);
        private readonly IEnumerable<ISmartSearchPlugin> plugins;
        private readonly BatchHelper includedBatcher = new BatchHelper();
        private readonly BatchHelper<SmartSearchResultModel> addBatcher = new BatchHelper<SmartSearchResultModel>();
        /// <summary>
        /// Replaced on every search. Its token is captured into the queued work, so starting a
        /// newer search cancels the older one.
        /// </summary>
        private CancellationTokenSource cts;

        public SmartSearchService(IBookmarkCacheService bookmarkCacheService, IEnumerable<ISmartSearchPlugin> plugins)
        {
            this.bookmarkCacheService = bookmarkCacheService;
            this.plugins = plugins;

            // Requests queued by the plugin and export-list handlers reach these methods through
            // the batchers.
            this.addBatcher.BatchFunc = this.AddBatchAsync;
            this.includedBatcher.BatchFunc = this.UpdateIsIncludedAsync;
        }

        public IConcurrentObservableCollection<SmartSearchResultModel> Results { get; set; }

        public IConcurrentObservableCollection<ExportRecordingViewModel> ExportList { get; set; }

        /// <summary>
        /// A null Results collection shows a count of 0; IsSearching chooses between the searching
        /// and the finished format.
        /// </summary>
        public string ResultCountString => string.Format(CultureInfo.InvariantCulture, this.IsSearching ? Resources.SmartSearch_SearchingResultCount : Resources.SmartSearch_SearchResultCount, this.Results?.Count ?? 0);

        /// <summary>
        /// Enumerable.Any throws ArgumentNullException if Results has not been assigned.
        /// </summary>
        public bool HasNoResults => !this.IsSearching && !this.Results.Any();

        public bool IsSearching
        {
            get => this.Get<bool>();
            // Both dependent properties are computed from IsSearching, so change notifications for
            // them are raised here.
            private set
            {
                this.Set(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ResultCountString)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.HasNoResults)));
            }
        }

        public int Progress
        {
            get => this.Get<int>();
            private set => this.Set(value);
        }

        /// <summary>
        /// The handlers keep HasBookmark and IsIncludedInExportList current on results that are
        /// already listed; Unsubscribe must detach the same handlers.
        /// </summary>
        public void Subscribe()
        {
            this.bookmarkCacheService.Bookmarks.CollectionChanged += this.BookmarksOnCollectionChanged;
            this.ExportList.CollectionChanged += this.ExportListOnCollectionChanged;
        }

        public void Unsubscribe()
        {
            this.bookmarkCacheService.Bookmarks.CollectionChanged -= this.BookmarksOnCollectionChanged;
            this.ExportList.CollectionChanged -= this.ExportListOnCollectionChanged;
        }

        public void Remove(IEnumerable<SmartSearchResultModel> toRemove)
        {
            foreach (var result in toRemove)
            {
                this.Results.Remove(result);
            }

            // Only the count text is refreshed here; HasNoResults is not notified.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ResultCountString)));
        }

        public void Clear()
        {
            // Cancels first so running plugins stop before the list is emptied.
            this.Cancel();

            this.Results.Clear();

            this.Progress = 0;
            this.IsSearching = false;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ResultCountString)));
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.HasNoResults)));
        }

        public void Cancel()
        {
            // Nulling the field makes a second Cancel call a no-op.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
        }

        public Task SearchAsync(SmartSearchConfiguration configuration)
        {
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = new CancellationTokenSource();
            // The token is copied out before queuing, so a later replacement of cts does not
            // affect this run.
            var ct = this.cts.Token;
            return this.taskThrottler.Run(() => this.SearchInternalAsync(configuration, ct), TaskPriority.Low);
        }

        private async Task SearchInternalAsync(SmartSearchConfiguration configuration, CancellationToken ct)
        {
            try
            {
                // A search cancelled while still queued exits here, before clearing results; the
                // finally block still resets state.
                ct.ThrowIfCancellationRequested();

                this.Results.Clear();

                this.Progress = 0;
                this.IsSearching = true;

                // Handlers are attached only for the duration of one search and removed in
                // finally.
                foreach (var plugin in this.plugins)
                {
                    plugin.ProgressChanged += this.PluginOnProgressChanged;
                    plugin.ResultAdded += this.PluginOnResultsAdded;
                }

                // Plugins run concurrently; the search ends only when all plugin tasks have
                // completed.
                await Task.WhenAll(this.plugins.Select(p => p.SearchAsync(configuration, ct)));
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                foreach (var plugin in this.plugins)
                {
                    plugin.ProgressChanged -= this.PluginOnProgressChanged;
                    plugin.ResultAdded -= this.PluginOnResultsAdded;
                }

                // Runs on success, cancellation or any other exception; non-cancellation
                // exceptions still propagate to the caller.
                this.IsSearching = false;
                this.Progress = 0;
            }
        }

        private void PluginOnResultsAdded(object sender, EventArgs<SmartSearchResultModel> e)
        {
            if (e.Data == null)
            {
                return;
            }

            // Results are not added directly; they are queued, and the batcher hands them to
            // AddBatchAsync.
            this.addBatcher.AddRequest(e.Data);
        }

        private void PluginOnProgressChanged(object sender, EventArgs e)
        {
            // Weight each plugin's contribution to the progress...
            var
                activePlugins =
                    this.plugins.Where(p => p.IsActive)
                        .ToList(); // Only weight active plugins...capture this beforehand to prevent weird behaviours when returning from async operation
            // Example: A at 0.5 with weight 1 and B at 1.0 with weight 3 give (0.5 + 3) / 4 =
            // 0.875, which is shown as 87.
            var weightedProgress = activePlugins.Sum(p => p.Progress * p.ProgressWeight);
            var totalWeight = activePlugins.Sum(p => p.ProgressWeight);
            // The value is capped at 100 and then floored, so plugin progress above 1.0 cannot
            // push it past 100.
            this.Progress = (int)Math.Floor(Math.Min(weightedProgress / totalWeight * 100, 100));
        }

        /// <summary>
        /// The cameras must match with == and both endpoints must fall within TimeTolerance.
        /// </summary>
        private static bool IsResultAlreadyAdded(SmartSearchResultModel l, SmartSearchResultModel r) => r.Camera == l.Camera && IsSameTime(r.Start, l.Start) && IsSameTime(r.End, l.End);

        private static bool IsSameTime(DateTime l, DateTime r) => Math.Abs(l.Ticks - r.Ticks) <= TimeTolerance;

        private Task AddBatchAsync(IReadOnlyList<SmartSearchResultModel> results)
        {
            foreach (var result in results)
            {
                // The check scans every existing result, so results added earlier in the same
                // batch also catch duplicates within it.
                if (this.Results.Any(r => IsResultAlreadyAdded(result, r)))
                {
                    continue;
                }

                // Queried for this camera over the result's span at the current UTC time; any
                // returned entry sets the flag.
                result.HasBookmark = this.bookmarkCacheService.GetBookmarkInfoList(new List<CameraModel>() { result.Camera }, result.Start, result.End, DateTime.UtcNow).Any();
                result.IsIncludedInExportList = this.ExportList.Any(r => result.IsExportMatchingSmartSearchResult(r));
                this.Results.Add(result);
            }

            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ResultCountString)));
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.HasNoResults)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Every result is recomputed whenever the export list changes, regardless of which item
        /// changed.
        /// </summary>
        private Task UpdateIsIncludedAsync()
        {
            foreach (var result in this.Results)
            {
                result.IsIncludedInExportList = this.ExportList.Any(r => result.IsExportMatchingSmartSearchResult(r));
            }

            return Task.CompletedTask;
        }

        private void ExportListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.includedBatcher.AddRequest();
        }

        /// <summary>
        /// Unlike export-list changes, this recomputes synchronously on the event's thread without
        /// a batcher.
        /// </summary>
        private void BookmarksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var result in this.Results)
            {
                result.HasBookmark = this.bookmarkCacheService.GetBookmarkInfoList(new List<CameraModel>() { result.Camera }, result.Start, result.End, DateTime.UtcNow).Any();
            }
        }
    }
}

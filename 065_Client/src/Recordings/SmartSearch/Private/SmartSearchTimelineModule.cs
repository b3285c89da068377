/*
 * Drives smart search on the timeline by running every plugin for one configuration and merging
 * their output. Results are collected into Icons as timeline markers, and progress is folded into
 * one 0–100 value. Each new search cancels the previous token and runs through a TaskThrottler
 * created with 1. Plugin results and export-list changes go through batchers. Each added result
 * gets bookmark and export flags, and these are kept current while Register's handlers are
 * attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Collections;
using Client.Common.Cache.Bookmark;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Recordings.Data;
using Client.Common;

namespace Client.Recordings.SmartSearch.Private;

internal class SmartSearchTimelineModule : Notifier, ISmartSearchTimelineModule
{
  /// <summary>
  /// 100 ms expressed in ticks, which is 1,000,000 at 10,000 ticks per millisecond; start and end
  /// times closer than this count as equal.
  /// </summary>
  private static readonly long TimeTolerance = TimeSpan.FromMilliseconds(100).Ticks;
  private readonly IBookmarkCacheService bookmarkCacheService;
  private readonly IEnumerable<ISmartSearchPlugin> plugins;
  private readonly TaskThrottler taskThrottler = new(1);

  // Throttlers
  private readonly BatchHelper includedBatcher = new();
  private readonly BatchHelper<SmartSearchResultModel> addBatcher = new();

  /// <summary>
  /// Token source of the current search, replaced by SearchAsync and cleared by Cancel.
  /// </summary>
  private CancellationTokenSource? cts;

  public SmartSearchTimelineModule(
    IBookmarkCacheService bookmarkCacheService,
    IEnumerable<ISmartSearchPlugin> plugins)
  {
    this.bookmarkCacheService = bookmarkCacheService;
    this.plugins = plugins;

    // The batch callbacks are set before any handler can call AddRequest.
    addBatcher.BatchFunc = AddBatchAsync;
    includedBatcher.BatchFunc = UpdateIsIncludedAsync;

    MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
    Icons = new ConcurrentObservableCollection<TimelineIcon>();
    FilterTypes = new Dictionary<string, string> { { SmartSearchResultModel.FilterKey, Resources.SmartSearch } };
  }

  public ITimelineViewModel TimelineViewModel { get; set; } = null!; // Late assigned.

  public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

  public IConcurrentObservableCollection<TimelineIcon> Icons { get; }

  public IDictionary<string, string> FilterTypes { get; }

  public IConcurrentObservableCollection<ExportRequestModel> ExportList { get; set; } = null!; // Late assigned.

  /// <summary>
  /// The template differs while searching, and the marker count is formatted into it.
  /// </summary>
  public string ResultCountString => string.Format(CultureInfo.InvariantCulture, IsSearching ? Resources.SmartSearch_SearchingResultCount : Resources.SmartSearch_SearchResultCount, Icons?.Count() ?? 0);

  public bool HasNoResults => !IsSearching && !Icons.Any();

  public bool IsSearching
  {
    get => Get<bool>();
    private set
    {
      // Both derived properties read IsSearching, so their change notifications are raised here as
      // well.
      Set(value);
      OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
      OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasNoResults)));
    }
  }

  public int Progress
  {
    get => Get<int>();
    private set => Set(value);
  }

  /// <summary>
  /// ExportList is assigned after construction, so it must be set before Register is called.
  /// Unregister detaches the same two handlers.
  /// </summary>
  public void Register()
  {
    bookmarkCacheService.Bookmarks.CollectionChanged += BookmarksOnCollectionChanged;
    ExportList.CollectionChanged += ExportListOnCollectionChanged;
  }

  public void Unregister()
  {
    bookmarkCacheService.Bookmarks.CollectionChanged -= BookmarksOnCollectionChanged;
    ExportList.CollectionChanged -= ExportListOnCollectionChanged;
  }

  public void Remove(IEnumerable<SmartSearchResultModel> toRemove)
  {
    foreach (var result in toRemove)
    {
      Icons.Remove(result);
    }

    OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
  }

  public void Clear()
  {
    // Any running search is cancelled first so it stops feeding results into Icons after the
    // clear.
    Cancel();
    Icons.Clear();
    Progress = 0;
    IsSearching = false;
    OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
    OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasNoResults)));
  }

  public void Cancel()
  {
    cts?.Cancel();
    cts?.Dispose();
    // Nulling cts makes a second Cancel call, or a later SearchAsync, skip the disposed source.
    cts = null;
  }

  public async Task SearchAsync(SmartSearchConfiguration configuration)
  {
    // The previous search's source is cancelled and awaited before it is disposed and replaced, so
    // its token reports cancellation.
    await (cts?.CancelAsync() ?? Task.CompletedTask);
    cts?.Dispose();
    cts = new CancellationTokenSource();

    var ct = cts.Token;

    await taskThrottler.Run(() => SearchInternalAsync(configuration, ct), ct);
  }

  private async Task SearchInternalAsync(SmartSearchConfiguration configuration, CancellationToken ct)
  {
    try
    {
      // A search cancelled while waiting in the throttler skips clearing Icons and goes straight
      // to the finally block.
      ct.ThrowIfCancellationRequested();
      Icons.Clear();
      Progress = 0;
      IsSearching = true;
      // Handlers are attached per search and detached in finally, so repeated searches never stack
      // subscriptions.
      foreach (var plugin in plugins)
      {
        plugin.ProgressChanged += PluginOnProgressChanged;
        plugin.ResultAdded += PluginOnResultsAdded;
      }

      // Each plugin handles its own cancellation and non-fatal errors, so this mainly waits for
      // all of them to finish.
      await Task.WhenAll(plugins.Select(p => p.SearchAsync(configuration, ct)));
    }
    catch (OperationCanceledException)
    {
      // Just return
    }
    finally
    {
      foreach (var plugin in plugins)
      {
        plugin.ProgressChanged -= PluginOnProgressChanged;
        plugin.ResultAdded -= PluginOnResultsAdded;
      }

      // This reset also runs after cancellation, leaving the module idle with progress 0.
      IsSearching = false;
      Progress = 0;
    }
  }

  private void PluginOnResultsAdded(object? sender, Telvonex.Core.Threading.EventArgs<SmartSearchResultModel> e)
  {
    if (e.Data == null)
    {
      return;
    }

    // Results are queued rather than added here; AddBatchAsync later processes them in groups.
    addBatcher.AddRequest(e.Data);
  }

  private void PluginOnProgressChanged(object? sender, EventArgs e)
  {
    // Only active plugins count. For example, two plugins of weight 1 at 0.5 and 0.2 give 0.7 / 2
    // = 0.35, which becomes 35 after scaling, capping at 100 and flooring.
    var activePlugins = plugins.Where(p => p.IsActive).ToList();
    Progress = (int)Math.Floor(Math.Min(activePlugins.Sum(p => p.Progress * p.ProgressWeight) / activePlugins.Sum(p => p.ProgressWeight) * 100, 100));
  }

  private static bool IsResultAlreadyAdded(SmartSearchResultModel l, SmartSearchResultModel r)
  {
    // Cameras are compared by reference, so an equal but separate camera object is treated as a
    // different result.
    return
        ReferenceEquals(r.Camera, l.Camera) &&
        IsSameTime(r.Start, l.Start) &&
        IsSameTime(r.End, l.End);
  }

  private static bool IsSameTime(DateTime l, DateTime r)
  {
    return Math.Abs(l.Ticks - r.Ticks) <= TimeTolerance;
  }

  private Task AddBatchAsync(IReadOnlyList<SmartSearchResultModel> results)
  {
    foreach (var result in results)
    {
      // Icons is updated inside the loop, so duplicates within the same batch are also skipped.
      if (Icons.Any(r => IsResultAlreadyAdded(result, (SmartSearchResultModel)r)))
      {
        continue;
      }

      // A bookmark counts if any bookmark overlaps the result's camera and time range, checked
      // against the current UTC time.
      result.HasBookmark = bookmarkCacheService.GetBookmarkInfoList(new List<Common.Cameras.Data.CameraModel> { result.Camera }, result.Start, result.End, DateTime.UtcNow).Any();
      result.IsIncludedInExportList = ExportList.Any(r => result.IsExportMatchingSmartSearchResult(r));

      Icons.Add(result);
    }

    OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
    OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasNoResults)));

    return Task.CompletedTask;
  }

  /// <summary>
  /// Any export-list change recomputes the flag for every marker; the batcher groups rapid changes
  /// into fewer passes.
  /// </summary>
  private Task UpdateIsIncludedAsync()
  {
    foreach (var result in Icons.Cast<SmartSearchResultModel>())
    {
      result.IsIncludedInExportList = ExportList.Any(r => result.IsExportMatchingSmartSearchResult(r));
    }

    return Task.CompletedTask;
  }

  private void ExportListOnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
  {
    includedBatcher.AddRequest();
  }

  private void BookmarksOnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
  {
    // Unlike export changes, bookmark changes are not batched; every marker's flag is recomputed
    // on each change.
    foreach (var result in Icons.Cast<SmartSearchResultModel>())
    {
      result.HasBookmark = bookmarkCacheService.GetBookmarkInfoList(new List<Common.Cameras.Data.CameraModel> { result.Camera }, result.Start, result.End, DateTime.UtcNow).Any();
    }
  }
}

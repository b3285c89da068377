/*
 * Drives exporting of timeline recordings. It builds an export list from an event, from one or
 * more smart search results, or, with no parameter, from the marker range or the current camera
 * events. The list lives in the shared export view model, and each entry added or removed is
 * mirrored as a selection on the timeline. Add, remove and the first build in Execute run on a
 * background task behind a progress view, and Execute then opens the export dialog on the UI
 * thread. Two flags are shared across calls: one records whether the user built the list
 * explicitly, and one marks the dialog as open so the Can methods refuse changes meanwhile.
 * TimeLineViewModel must be set before most methods run, because nearly every path dereferences
 * it.
 */
namespace Client.Common.UI.Controls.TimeLine.Private.Command
{
    using Client.Common.Cameras.Data;
    using Client.Common.UI.Controls.TimeLine.Private.Page;
    using Client.Properties;
    using Client.Recording.Export;
    using Client.SmartSearch;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// Exposes the command contract (Execute, CanExecute, CanExecuteChanged) together with separate
    /// add, remove and clear operations that all share one export list.
    /// </summary>
    internal class ExportCommand : IExportCommand
    {
        /// <summary>
        /// Factory that wraps the recordings found for an event into a new export entry;
        /// CreateModel fills in the limits and end date afterwards.
        /// </summary>
        private readonly Func<IReadOnlyList<RecordingModel>, EventModel, ExportRecordingViewModel> provider;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly IProgressService progressService;
        private readonly IExportViewModel exportViewModel;
        /// <summary>
        /// True when the current list came from AddToExportList or RemoveFromExportList and is not
        /// empty. False when Execute had to build the list itself, which makes Execute discard that
        /// list after the dialog closes or when it is cancelled.
        /// </summary>
        private bool hasExportList;
        /// <summary>
        /// Set only while the export dialog is open; CanAddToExportList, CanRemoveFromExportList
        /// and CanClearExportList return false while it is set.
        /// </summary>
        private bool isExportShowing;

        /// <summary>
        /// Tied to WPF's CommandManager.RequerySuggested, so CanExecute is re-queried whenever WPF
        /// suggests a requery, not when the list itself changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public ExportCommand(
            Func<IReadOnlyList<RecordingModel>, EventModel, ExportRecordingViewModel> provider,
            IViewService viewService,
            IDispatcherService dispatcherService,
            IProgressService progressService,
            IExportViewModel exportViewModel)
        {
            this.provider = provider;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
            this.exportViewModel = exportViewModel;
        }

        /// <summary>
        /// Shared with the export view model, so the entries added here are the ones the dialog
        /// shows.
        /// </summary>
        public IConcurrentObservableCollection<ExportRecordingViewModel> Recordings => this.exportViewModel.Recordings;
        public TimelineViewModel TimeLineViewModel { get; set; }

        /// <summary>
        /// Opens the export dialog, first filling the list from the parameter when the list is
        /// empty; a non-empty list is shown as it is and the parameter is then ignored.
        /// </summary>
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            this.progressService.ShowProgressAsync(this.TimeLineViewModel, async (progress, ct) =>
            {
                progress.Title = Resources.Export;
                progress.Message = Resources.ExportCommand_AddingToExportList;

                // Building the list here resets hasExportList to false, marking the list as
                // temporary for this dialog.
                if (!this.Recordings.Any())
                {
                    this.hasExportList = false;
                    await Task.Run(() => this.UpdateExportList(parameter, ct), ct);
                }

                // On cancel, a list built just above is thrown away along with its timeline
                // selections, while a list the user assembled earlier is kept.
                if (ct.IsCancellationRequested)
                {
                    if (!this.hasExportList)
                    {
                        this.ClearExportList();
                    }

                    return;
                }

                progress.Hide();

                // The export dialog needs the timeline as parent,
                // but the model in order to check again privileges so we cannot set it from XAML
                this.exportViewModel.TimelineViewModel = this.TimeLineViewModel;
                // The dialog is posted at ContextIdle priority, so it opens only after
                // higher-priority UI work has run.
                this.dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    try
                    {
                        this.isExportShowing = true;

                        // ShowDialog returns a nullable bool, and only true counts as confirmed;
                        // false and null leave an explicit list in place.
                        var result = this.viewService.ShowDialog<ExportDialog>(this.TimeLineViewModel, this.exportViewModel);
                        // A user-built list that is confirmed is cleared, one that is cancelled is
                        // kept for another try, and a temporary list is cleared either way.
                        if (result == true || !this.hasExportList)
                        {
                            this.ClearExportList();
                        }
                    }
                    finally
                    {
                        // Reset in finally, so a dialog that throws doesn't leave the Can methods
                        // blocked.
                        this.isExportShowing = false;
                    }
                }, DispatcherPriority.ContextIdle);
            }).FailOnFaulted();
        }

        /// <summary>
        /// Adds entries for the parameter on a background task and then recomputes hasExportList
        /// from the resulting list, so an empty result leaves the flag false.
        /// </summary>
        public void AddToExportList(object parameter = null)
        {
            this.progressService.ShowProgressAsync(this.TimeLineViewModel, (progress, ct) =>
            {
                progress.Title = Resources.Export;
                progress.Message = Resources.ExportCommand_AddingToExportList;

                return Task.Run(() =>
                {
                    this.UpdateExportList(parameter, ct);

                    this.hasExportList = this.Recordings.Any();
                    this.TimeLineViewModel.InvalidateVisual();
                }, ct);
            }).FailOnFaulted();
        }

        /// <summary>
        /// Removes the entries that match the parameter and drops their matching timeline
        /// selections.
        /// </summary>
        public void RemoveFromExportList(object parameter = null)
        {
            this.progressService.ShowProgressAsync(this.TimeLineViewModel, (progress, ct) =>
            {
                progress.Title = Resources.Export;
                progress.Message = Resources.ExportCommand_RemovingFromExportList;

                return Task.Run(() =>
                {
                    var result = this.GetParameters(parameter, out var fromMarkers, out var limitStart, out var limitEnd);
                    IReadOnlyList<ExportRecordingViewModel> removed;
                    // A null parameter with both markers set removes by the marker range; every
                    // other case removes by a time position.
                    if (fromMarkers)
                    {
                        removed = this.exportViewModel.Remove(result, limitStart, limitEnd, ct);
                    }
                    else
                    {
                        // With a parameter, the position is where the context menu opened, which
                        // may be null; without one, it is the timeline's current position.
                        var pos = parameter != null
                            ? this.TimeLineViewModel.GetDateTimePositionOfContextMenu()
                            : (DateTime?)this.TimeLineViewModel.Position;

                        var isSmartSearchResult = parameter is SmartSearchResultModel ||
                                                  parameter is IEnumerable<SmartSearchResultModel>;

                        removed = this.exportViewModel.Remove(result, pos, isSmartSearchResult, ct);
                    }

                    // Only entries the view model actually removed lose their timeline selection,
                    // which keeps the selections and the list in step.
                    foreach (var r in removed)
                    {
                        this.TimeLineViewModel.RemoveSelection(r.RecordingModel.Camera, r.EventModel.EventType, r.Start, r.End);
                    }

                    this.hasExportList = this.Recordings.Any();
                    this.TimeLineViewModel.InvalidateVisual();
                }, ct);
            }).FailOnFaulted();
        }

        /// <summary>
        /// Resets both the list and its timeline highlights, redraws, and marks the list as not
        /// user-built.
        /// </summary>
        public void ClearExportList()
        {
            this.TimeLineViewModel.ClearSelections();
            this.exportViewModel.Clear();
            this.TimeLineViewModel.InvalidateVisual();
            this.hasExportList = false;
        }

        /// <summary>
        /// Enabled when there is already something to export, or when the parameter would add at
        /// least one new entry.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return this.Recordings.Any() || this.CanAddToExportList(parameter);
        }

        /// <summary>
        /// False while the dialog is open or while the list is empty.
        /// </summary>
        public bool CanClearExportList()
        {
            return !this.isExportShowing && this.Recordings.Any();
        }

        /// <summary>
        /// Reports whether the parameter would add a new entry. It returns false while the dialog
        /// is open, when the camera blocks export, or when an existing entry already covers the
        /// item.
        /// </summary>
        public bool CanAddToExportList(object parameter)
        {
            if (this.isExportShowing)
            {
                return false;
            }

            DateTime? limitStart;
            DateTime? limitEnd;
            // Markers may be set in either order, so the earlier one becomes limitStart and the
            // later one limitEnd; for example, a first marker at 10:05 and a second at 10:00 give
            // 10:00 to 10:05. Without markers both limits are null.
            if (this.TimeLineViewModel.IsShowingMarkers)
            {
                limitStart = this.TimeLineViewModel.FirstMarkerPosition <= this.TimeLineViewModel.SecondMarkerPosition
                             ? this.TimeLineViewModel.FirstMarkerPosition
                             : this.TimeLineViewModel.SecondMarkerPosition;

                limitEnd = this.TimeLineViewModel.SecondMarkerPosition <= this.TimeLineViewModel.FirstMarkerPosition
                           ? this.TimeLineViewModel.FirstMarkerPosition
                           : this.TimeLineViewModel.SecondMarkerPosition;
            }
            else
            {
                limitStart = null;
                limitEnd = null;
            }

            switch (parameter)
            {
                case EventModel original:
                    {
                        // The event is first resolved through the timeline with the marker limits,
                        // and that resolved event is the one checked for privileges and coverage.
                        var realEvent = this.TimeLineViewModel.GetRealEventModel(original, limitStart, limitEnd);

                        if (realEvent.Camera.UserPrivileges.IsExportPrevented)
                        {
                            return false;
                        }

                        // Addable only when no existing entry is the same as it or larger.
                        return !this.exportViewModel.Recordings.Any(r => ExportHelper.IsSameOrLarger(r, realEvent, limitStart, limitEnd));
                    }
                case SmartSearchResultModel result:
                    {
                        if (result.Camera.UserPrivileges.IsExportPrevented)
                        {
                            return false;
                        }

                        return !this.exportViewModel.Recordings.Any(r => ExportHelper.IsSameOrLarger(r, result));
                    }
                case IEnumerable<SmartSearchResultModel> results:
                    {
                        // One exportable result that isn't yet covered is enough to enable adding;
                        // an empty sequence gives false.
                        foreach (var result in results)
                        {
                            if (!result.Camera.UserPrivileges.IsExportPrevented &&
                                !this.exportViewModel.Recordings.Any(r => ExportHelper.IsSameOrLarger(r, result)))
                            {
                                return true;
                            }
                        }

                        return false;
                    }
                case null:
                    {
                        IEnumerable<EventModel> events;
                        // With markers set, the check looks at events inside the range on the
                        // selected cameras (or on all cameras if none is selected) that allow
                        // export; no such camera means there is nothing to add.
                        if (limitStart != null && limitEnd != null)
                        {
                            // If the parameter is null and markers have been set, then see if there are any new pictures or movies that need to be exported
                            var selected = this.GetSelectedCameras();
                            if (!selected.Any())
                            {
                                return false;
                            }

                            events = this.GetEventsInsideTimeRange(limitStart.Value, limitEnd.Value, selected);
                        }
                        else
                        {
                            // Without markers, the check looks at the current events of the
                            // selected cameras, or of all cameras.
                            events = this.GetCurrentCameraEvents();
                        }

                        // If the parameter is null, then see if there are any new pictures or movies that need to be exported
                        foreach (var ev in events)
                        {
                            if (!this.exportViewModel.Recordings.Any(r => ExportHelper.IsSameOrLarger(r, ev, limitStart, limitEnd)))
                            {
                                return true;
                            }
                        }

                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Mirrors CanAddToExportList, but reports whether something could be removed rather than
        /// added.
        /// </summary>
        public bool CanRemoveFromExportList(object parameter)
        {
            if (this.isExportShowing)
            {
                return false;
            }

            DateTime? limitStart;
            DateTime? limitEnd;
            if (this.TimeLineViewModel.IsShowingMarkers)
            {
                limitStart = this.TimeLineViewModel.FirstMarkerPosition <= this.TimeLineViewModel.SecondMarkerPosition
                             ? this.TimeLineViewModel.FirstMarkerPosition
                             : this.TimeLineViewModel.SecondMarkerPosition;

                limitEnd = this.TimeLineViewModel.SecondMarkerPosition <= this.TimeLineViewModel.FirstMarkerPosition
                           ? this.TimeLineViewModel.FirstMarkerPosition
                           : this.TimeLineViewModel.SecondMarkerPosition;
            }
            else
            {
                limitStart = null;
                limitEnd = null;
            }

            switch (parameter)
            {
                case EventModel original:
                    {
                        // An event can only be removed through the context menu. Without a menu
                        // position this returns false, and otherwise an entry must both cover the
                        // event and contain that position.
                        var pos = this.TimeLineViewModel.GetDateTimePositionOfContextMenu();
                        if (!pos.HasValue)
                        {
                            return false;
                        }

                        var realEvent = this.TimeLineViewModel.GetRealEventModel(original, limitStart, limitEnd);

                        return this.exportViewModel.Recordings.Any(r => ExportHelper.IsSameOrLarger(r, realEvent, limitStart, limitEnd) &&
                                                                        (r?.Start <= pos &&
                                                                         pos <= r?.End));
                    }
                case SmartSearchResultModel result:
                    {
                        // Smart search results need an exact match to be removable, whereas adding
                        // is blocked by any entry that is the same or larger.
                        return this.exportViewModel.Recordings.Any(r => ExportHelper.IsSame(r, result));
                    }
                case IEnumerable<SmartSearchResultModel> results:
                    {
                        foreach (var result in results)
                        {
                            var alreadyAdded = this.exportViewModel.Recordings.Any(r => ExportHelper.IsSame(r, result));
                            if (alreadyAdded)
                            {
                                return true;
                            }
                        }

                        return false;
                    }
                case null:
                    {
                        IEnumerable<EventModel> events;
                        if (limitStart != null && limitEnd != null)
                        {
                            // If the parameter is null and markers have been set, then see if there are any pictures or movies in the export list
                            var selected = this.GetSelectedCameras();
                            if (!selected.Any())
                            {
                                return false;
                            }

                            events = this.GetEventsInsideTimeRange(limitStart.Value, limitEnd.Value, selected);
                        }
                        else
                        {
                            events = this.GetCurrentCameraEvents();
                        }

                        // If the parameter is null, then see if there are any pictures or movies in the export list
                        foreach (var ev in events)
                        {
                            var exists = this.exportViewModel.Recordings.Any(r => ExportHelper.IsSameOrLarger(r, ev, limitStart, limitEnd));
                            if (exists)
                            {
                                return true;
                            }
                        }

                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Turns the parameter into candidate export entries and reports the marker limits and
        /// whether the marker range was used. Some branches return deferred LINQ queries, so
        /// CreateModel runs only when the caller enumerates the result inside its background task.
        /// </summary>
        private IEnumerable<ExportRecordingViewModel> GetParameters(object parameter, out bool fromMarkers, out DateTime? limitStart, out DateTime? limitEnd)
        {
            fromMarkers = false;

            // When show markers is toggled off only one marker will be available.
            // When show markers is toggled on and only marker user will have an entry.
            if (this.TimeLineViewModel.IsShowingMarkers)
            {
                limitStart = this.TimeLineViewModel.FirstMarkerPosition <= this.TimeLineViewModel.SecondMarkerPosition
                             ? this.TimeLineViewModel.FirstMarkerPosition
                             : this.TimeLineViewModel.SecondMarkerPosition;

                limitEnd = this.TimeLineViewModel.SecondMarkerPosition <= this.TimeLineViewModel.FirstMarkerPosition
                           ? this.TimeLineViewModel.FirstMarkerPosition
                           : this.TimeLineViewModel.SecondMarkerPosition;
            }
            else
            {
                limitStart = null;
                limitEnd = null;
            }

            switch (parameter)
            {
                case EventModel original:
                    {
                        var model = this.TimeLineViewModel.GetRealEventModel(original, limitStart, limitEnd);

                        // Update originalEvent, so the blue line isn't larger than the actual event
                        if (model.End < limitStart || limitEnd < model.Start)
                        {
                            limitStart = null;
                            limitEnd = null;
                        }

                        var item = this.CreateModel(limitStart, limitEnd, this.TimeLineViewModel.EndDate, model);
                        return item != null
                                ? new List<ExportRecordingViewModel> { item }
                                : new List<ExportRecordingViewModel>();
                    }
                case SmartSearchResultModel result:
                    {
                        var item = this.CreateModel(result);
                        return item != null
                                    ? new List<ExportRecordingViewModel> { item }
                                    : new List<ExportRecordingViewModel>();
                    }
                case IEnumerable<SmartSearchResultModel> results:
                    {
                        // Results that CreateModel rejects are filtered out here.
                        return results.Select(this.CreateModel)
                                      .Where(m => m != null);
                    }
                case null:
                    {
                        if (limitStart != null && limitEnd != null)
                        {
                            // fromMarkers is set only on this path, and it is what makes
                            // RemoveFromExportList remove by range.
                            fromMarkers = true;
                            var start = limitStart.Value;
                            var end = limitEnd.Value;
                            var selected = this.GetSelectedCameras();
                            if (!selected.Any())
                            {
                                return new List<ExportRecordingViewModel>();
                            }

                            // Distinct collapses repeated events, using EventModel's equality,
                            // before any models are built.
                            var distinct = this.GetEventsInsideTimeRange(start, end, selected).Distinct();

                            return from m in distinct
                                   select this.CreateModel(start, end, this.TimeLineViewModel.EndDate, m);
                        }

                        var currentCameraEvents = this.GetCurrentCameraEvents();
                        // Each current event is resolved without limits and deduplicated, then
                        // turned into an entry with no limits.
                        var distinctEvents = currentCameraEvents.Select(ev => this.TimeLineViewModel.GetRealEventModel(ev, null, null))
                                                                .Distinct();

                        return distinctEvents.Select(ev => this.CreateModel(null, null, this.TimeLineViewModel.EndDate, ev))
                                             .Where(m => m != null);
                    }
                default:
                    {
                        return new List<ExportRecordingViewModel>();
                    }
            }
        }

        /// <summary>
        /// Shared by Execute and AddToExportList. It merges the candidates into the list, and only
        /// the entries that Update reports as newly added get a timeline selection.
        /// </summary>
        private void UpdateExportList(object parameter, CancellationToken ct)
        {
            var result = this.GetParameters(parameter, out var fromMarkers, out var limitStart, out var limitEnd);
            var newlyAdded = this.exportViewModel.Update(result, ct);
            foreach (var exported in newlyAdded)
            {
                this.TimeLineViewModel.AddSelection(exported.RecordingModel.Camera,
                                                    exported.EventModel.EventType,
                                                    exported.Start,
                                                    exported.End);
            }
        }

        private IEnumerable<EventModel> GetCurrentCameraEvents()
        {
            // Returns an empty list when the timeline or its camera collection is missing.
            if (this.TimeLineViewModel?.Cameras == null)
            {
                return new List<EventModel>();
            }

            // Falls back to all cameras when none is selected.
            var selectedCameras = this.TimeLineViewModel.SelectedCameras.Any()
                                      ? this.TimeLineViewModel.SelectedCameras.ToList()
                                      : this.TimeLineViewModel.Cameras.ToList();

            // CurrentEvents is keyed by camera; empty groups and cameras whose user may not export
            // are skipped.
            return this.TimeLineViewModel.CurrentEvents
                   .Where(p => selectedCameras.Contains(p.Key) && p.Value.Any())
                   .Where(p => !p.Key.UserPrivileges.IsExportPrevented)
                   .SelectMany(r => r.Value);
        }

        private IReadOnlyList<CameraModel> GetSelectedCameras()
        {
            // Uses the same fallback as GetCurrentCameraEvents, with a null camera list yielding
            // no cameras; cameras that block export are then removed.
            var cameras = this.TimeLineViewModel.SelectedCameras.Any()
                        ? this.TimeLineViewModel.SelectedCameras.ToList()
                        : this.TimeLineViewModel.Cameras?.ToList() ?? new List<CameraModel>();

            return cameras.Where(c => !c.UserPrivileges.IsExportPrevented).ToList();
        }

        /// <summary>
        /// Builds an entry for a smart search result from an overlapping timeline event; it returns
        /// null when export is blocked or when no event overlaps.
        /// </summary>
        private ExportRecordingViewModel CreateModel(SmartSearchResultModel smart)
        {
            if (smart.Camera.UserPrivileges.IsExportPrevented)
            {
                return null;
            }

            var events = this.TimeLineViewModel.GetOverlappingEvents(smart.Camera, smart.Start, smart.End);
            // When several events overlap, the one with the lowest EventType is used.
            var evt = events.OrderBy(e => e.EventType).FirstOrDefault();
            if (evt == null)
            {
                return null;
            }

            // Use smart's in/out as limitStart and limitEnd instead of event start and end
            return this.CreateModel(smart.ExportStart, smart.ExportEnd, this.TimeLineViewModel.EndDate, evt);
        }

        /// <summary>
        /// Returns null when export is blocked or when the event has no recordings within the
        /// limits. Otherwise it builds the entry through the provider and sets the limits and end
        /// date before calling EnsureValues.
        /// </summary>
        private ExportRecordingViewModel CreateModel(DateTime? limitStart, DateTime? limitEnd, DateTime endDate, EventModel ev)
        {
            if (ev.Camera.UserPrivileges.IsExportPrevented)
            {
                return null;
            }

            var recordings = this.TimeLineViewModel.GetRecordingsForEvent(ev, limitStart, limitEnd);
            if (!recordings.Any())
            {
                return null;
            }

            var model = this.provider(recordings, ev);
            model.LimitStart = limitStart;
            model.LimitEnd = limitEnd;
            model.EndDate = endDate;
            model.EnsureValues();
            return model;
        }

        /// <summary>
        /// Lazily yields resolved events from loaded pages whose in-page span falls inside start to
        /// end, restricted to the given cameras that allow export.
        /// </summary>
        private IEnumerable<EventModel> GetEventsInsideTimeRange(DateTime start, DateTime end, IEnumerable<CameraModel> selected)
        {
            var leftPageIndex = TimelineHelper.ToPageIndex(start);
            var rightPageIndex = TimelineHelper.ToPageIndex(end);
            // The loop walks from the end's page index up to the start's, so it expects the later
            // time to map to a lower or equal index; otherwise it yields nothing.
            for (var i = rightPageIndex; i <= leftPageIndex; i++)
            {
                // A missing page collection only logs a warning and skips, once for each index in
                // the range.
                if (this.TimeLineViewModel?.Pages == null)
                {
                    Log.Warn("No pages found");
                    continue;
                }

                // Pages that aren't loaded contribute no events, so the result reflects only what
                // is loaded when it is enumerated.
                if (this.TimeLineViewModel.Pages[i] is TimelinePageViewModel page && page.IsLoaded)
                {
                    var events = page.Rows.Where(r => selected.Contains(r.Camera))
                                          .Where(r => !r.Camera.UserPrivileges.IsExportPrevented)
                                          .SelectMany(r => r.FilteredEvents)
                                          .Where(e => TimelineHelper.IsInsideRange(e.StartInPage, e.EndInPage, start, end))
                                          .Select(e => this.TimeLineViewModel.GetRealEventModel(e, start, end));

                    foreach (var ev in events)
                    {
                        yield return ev;
                    }
                }
            }
        }
    }
}

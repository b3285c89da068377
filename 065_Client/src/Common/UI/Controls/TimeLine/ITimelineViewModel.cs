/*
 * Defines the contract for a timeline view model. It exposes per-camera events, recordings and
 * selections as dictionaries keyed by CameraModel, plus static and current collections of
 * recordings, events and icons. Pluggable modules join through RegisterModule and
 * UnregisterModule, and their filters come back from GetModuleFilters. Jump methods return bool.
 * Each one except GoToEndOfPreviousRecording has a matching parameterless Can... query, so a
 * caller can check before acting. Three events report a request to navigate to a camera, changes
 * to the current recordings, and changes to the camera list.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.TimeLine
{
    public interface ITimelineViewModel : IViewModelBase
    {
        event EventHandler<EventArgs<CameraModel>>? NavigateToCameraRequest;
        event EventHandler<TimelineEventArgs>? CurrentRecordingsChanged;
        event EventHandler? CamerasChanged;

        Guid TabGroupId { get; set; }

        TimelinePageViewModel? CurrentPage { get; }
        /// <summary>
        /// The per-camera values are read-only lists, so callers cannot change the events or
        /// recordings of one camera through this dictionary.
        /// </summary>
        IDictionary<CameraModel, IReadOnlyList<EventModel>> CurrentEvents { get; }
        IDictionary<CameraModel, IReadOnlyList<RecordingModel>> CurrentRecordings { get; }
        /// <summary>
        /// Unlike the events and recordings, each camera's selections are a mutable IList.
        /// AddSelection, RemoveSelection and ClearSelections also manage them.
        /// </summary>
        IDictionary<CameraModel, IList<SelectionModel>> Selections { get; }

        IConcurrentObservableCollection<RecordingModel> StaticRecordings { get; }
        IConcurrentObservableCollection<EventModel> StaticEvents { get; }
        IConcurrentObservableCollection<TimelineIcon> StaticIcons { get; }

        /// <summary>
        /// The limits are nullable. The same nullable pair is the shape that GetRealEventModel and
        /// GetRealRecordingModel take as explicit arguments.
        /// </summary>
        DateTime? LimitStart { get; set; }
        DateTime? LimitEnd { get; set; }

        bool IsAutomaticUpdateEnabled { get; set; }

        IReadOnlyList<CameraModel> Cameras { get; set; }

        bool HasCurrentEventsAndRecordings { get; }
        DateTime? FirstMarkerPosition { get; set; }
        DateTime? SecondMarkerPosition { get; set; }
        DateTime Position { get; set; }
        DateTime LocalPosition { get; set; }

        bool IsJumping { get; set; }
        bool IsScrubbing { get; set; }
        bool IsDraggingStarted { get; set; }
        bool IsScrubbingMarker { get; set; }
        bool IsLoading { get; set; }

        int ZoomFactor { get; set; }
        bool IsShowingMarkers { get; set; }
        bool IsShowingCameraNames { get; set; }

        IConcurrentObservableCollection<CameraModel> SelectedCameras { get; set; }
        bool IsLastFetchedPage { get; }

        DateTime EndDate { get; set; }
        DateTime StartDate { get; set; }

        bool IsPlaybackMode { get; set; }

        bool IsContextMenuOpen { get; }

        IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        void RegisterModule(ITimelineModule module);
        void UnregisterModule(ITimelineModule module);

        IReadOnlyList<TimelineFilterViewModel> GetModuleFilters();

        DateTime? GetDateTimePositionOfContextMenu();

        bool GoToStartOfNextDurationEvent();
        bool GoToStartOfNextRecording();
        bool GoToStartOfNextEventOrRecording();
        bool GoToStartOfPreviousDurationEvent();
        bool GoToStartOfPreviousRecording();
        bool GoToStartOfPreviousEventOrRecording();
        bool CanGoToStartOfPreviousDurationEvent();
        bool CanGoToStartOfPreviousRecording();
        bool CanGoToStartOfPreviousEventOrRecording();
        bool GoToEndOfPreviousRecording();
        bool CanGoToStartOfNextDurationEvent();
        bool CanGoToStartOfNextRecording();
        bool CanGoToStartOfNextEventOrRecording();

        void InvalidateVisual();

        /// <summary>
        /// force defaults to false, so a plain call takes the non-forced path.
        /// </summary>
        void RefreshTimelinePages(bool force = false);

        void SelectCamera(CameraModel camera);
        void UnselectCamera(CameraModel camera);

        /// <summary>
        /// eventType is nullable, so a selection can be added for a camera and time range without
        /// naming an event type.
        /// </summary>
        void AddSelection(CameraModel camera, EventType? eventType, DateTime start, DateTime end);

        void RemoveSelection(CameraModel camera, EventType? eventType, DateTime start, DateTime end);
        void ClearSelections();

        void StepZoomIn();

        void StepZoomOut();

        bool CanStepZoomIn();

        bool CanStepZoomOut();

        bool HasRecordingOnPosition(CameraModel camera, DateTime position);

        bool HasHiddenRecordingOnPosition(CameraModel camera, DateTime position);

        /// <summary>
        /// selected supplies the candidate cameras and filter is a per-camera predicate.
        /// eventFilter defaults to true.
        /// </summary>
        IEnumerable<EventModel> GetEventsInsideTimeRange(DateTime start, DateTime end,
            IEnumerable<CameraModel> selected, Func<CameraModel, bool> filter, bool eventFilter = true);

        /// <summary>
        /// This takes the same camera set and predicate as GetEventsInsideTimeRange but has no
        /// eventFilter flag.
        /// </summary>
        IEnumerable<RecordingModel> GetRecordingsInsideTimeRange(DateTime start, DateTime end,
            IEnumerable<CameraModel> selected, Func<CameraModel, bool> filter);

        /// <summary>
        /// This takes the model together with optional range limits and always returns a
        /// non-nullable model.
        /// </summary>
        EventModel GetRealEventModel(EventModel eventModel, DateTime? limitStart, DateTime? limitEnd);
        RecordingModel GetRealRecordingModel(RecordingModel recordingModel, DateTime? limitStart, DateTime? limitEnd);

        void ZoomToSize(TimeSpan duration);
    }
}

using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Client.Common;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.Private;
using Client.Recording.WorkspaceRecordings.Searcher;
using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// One instance, so every view shares the same pair of markers; each change is published
    /// through the messenger.
    /// </summary>
    [SingleInstance]
    public class SelectionMarkerService : ISelectionMarkerService
    {
        #region private fields

        /// <summary>
        /// Divisor for the marker offset: 1/20 of the displayed duration on each side of the clock.
        /// A 24-hour window gives 86400 / 20 = 4320 s, which is 72 minutes on each side and 144
        /// minutes in all.
        /// </summary>
        private const int SecondsDenominator = 20;

        private readonly IRecordingWorkspaceEventMessenger recordingWorkspaceEventMessenger;
        private readonly DateTimeIntervalDO displayedTimeInterval;
        private DateTime? markIn;
        private DateTime? markOut;
        private DateTime searchStartTimeUtc;
        private DateTime searchEndTimeUtc;

        #endregion

        public SelectionMarkerService(IRecordingSearchService recordingSearchService,
                                      IRecordingWorkspaceEventMessenger recordingWorkspaceEventMessenger)
        {
            this.recordingWorkspaceEventMessenger = recordingWorkspaceEventMessenger;
            // Starts as the previous UTC day, from midnight yesterday to midnight today.
            this.displayedTimeInterval = new DateTimeIntervalDO
                                        {
                                            StartTime = DateTime.UtcNow.Date.Subtract(TimeSpan.FromDays(1)),
                                            EndTime = DateTime.UtcNow.Date
                                        };

            recordingSearchService.SearchStarted += OnSearchStarted;
            recordingSearchService.SearchFinished += OnSearchFinished;
        }

        #region Properties

        public DateTimeIntervalDO DisplayedTimeInterval
        {
            get
            { 
                return displayedTimeInterval; 
            }
        }

        public DateTimeIntervalDO SelectedInterval
        {
            get 
            {
                // Null unless both markers are set.
                if (MarkIn != null && MarkOut != null)
                {
                    return new DateTimeIntervalDO() {StartTime = (DateTime)MarkIn, EndTime = (DateTime)MarkOut};
                }
                return null; 
            }
        }

        public DateTime? MarkIn
        {
            get
            {
                return markIn;
            }
            private set
            {
                // Markers must carry a DateTimeKind so they compare correctly with UTC and local
                // times.
                Asserter.Requires(!value.HasValue || value.Value.IsKindSpecified());
                // Publishes only on a real change. The event carries both markers, so clearing
                // them one after the other publishes twice, the first time with only MarkIn
                // cleared.
                var notify = (value != markIn);
                markIn = value;
                if (notify)
                {
                    this.recordingWorkspaceEventMessenger.Publish(new SelectionMarkersChangedEventArgs(MarkIn, MarkOut));
                }
            }
        }

        public DateTime? MarkOut
        {
            get
            {
                return markOut;
            }
            private set
            {
                // Same kind rule and change-only publishing as MarkIn.
                Asserter.Requires(!value.HasValue || value.Value.IsKindSpecified());
                var notify = (value != markOut);

                markOut = value;
                if (notify)
                {
                    this.recordingWorkspaceEventMessenger.Publish(new SelectionMarkersChangedEventArgs(MarkIn, MarkOut));
                }
            }
        }

        #endregion

        /// <summary>
        /// Toggles the markers. If no markers are currently visible they will appear using the given clock position.
        /// If the markers are showing they will be removed.
        /// </summary>
        /// <param name="clockPosition">The current clock position</param>
        public void ToggleSelectionMarkers(DateTime clockPosition)
        {
            Parameter.Requires(clockPosition.IsKindSpecified());

            // If markers are present toggling will hide them
            if (MarkIn != null || MarkOut != null)
            {
                MarkIn = null;
                MarkOut = null;
                return;
            }

            // Get the number of seconds visible in the timeline
            var totalSeconds = DisplayedTimeInterval.Duration.TotalSeconds;

            // Get the search boundaries and clock position
            var timelineStartTime = DisplayedTimeInterval.StartTime;
            var timelineEndTime = DisplayedTimeInterval.EndTime;

            // Place the selection markers 1/20th of the timeline duration on each side of the clock position - but we might need to adjust them further
            var startSelectionMarker = clockPosition - TimeSpan.FromSeconds(totalSeconds/SecondsDenominator);
            var endSelectionMarker = clockPosition + TimeSpan.FromSeconds(totalSeconds/SecondsDenominator);

            // Both bounds are exclusive. A clock strictly inside the window clamps the markers to
            // the window; a clock on or outside its edges clamps them to the bounds of the last
            // search event.
            if (clockPosition > DisplayedTimeInterval.StartTime && clockPosition < DisplayedTimeInterval.EndTime)
            {
                // Make sure the start/end of the selection marker are within the timeline
                MarkIn = startSelectionMarker < timelineStartTime ? timelineStartTime : startSelectionMarker;
                MarkOut = endSelectionMarker > timelineEndTime ? timelineEndTime : endSelectionMarker;
                return;
            }

            // Make sure the start/end of the selection marker are within the search interval
            MarkIn = startSelectionMarker < this.searchStartTimeUtc ? this.searchStartTimeUtc : startSelectionMarker;
            MarkOut = endSelectionMarker > this.searchEndTimeUtc ? this.searchEndTimeUtc : endSelectionMarker;
        }

        #region MoveMarkIn

        /// <summary>
        /// markerPosition is a pixel offset within totalWidth. The result is clamped at the window
        /// start and never passes MarkOut, so dragging in past out pins it at out.
        /// </summary>
        public void MoveMarkIn(double markerPosition, double totalWidth)
        {
            // Update the left side selection marker indicating the beginning of the playback area
            DateTime dateTime = this.displayedTimeInterval.PointToDateTime(markerPosition, totalWidth);

            // Make sure the mark in is within the limits of the timeline
            if (dateTime < DisplayedTimeInterval.StartTime)
            {
                dateTime = DisplayedTimeInterval.StartTime;
            }

            // Make sure the mark in is not after the mark out (continue to drag together)
            if (MarkOut.HasValue)
            {
                if (dateTime > MarkOut.Value)
                {
                    dateTime = MarkOut.Value;
                }
            }

            MarkIn = dateTime;
        }

        #endregion

        #region MoveMarkOut

        /// <summary>
        /// Clamped at the window start and never earlier than MarkIn, so dragging out past in pins
        /// it at in.
        /// </summary>
        public void MoveMarkOut(double markerPosition, double totalWidth)
        {
            // Update the right side selection marker indicating the ending of the playback area
            DateTime dateTime = this.displayedTimeInterval.PointToDateTime(markerPosition, totalWidth);

            // Make sure the mark out is within the limits of the timeline
            if (dateTime < DisplayedTimeInterval.StartTime)
            {
                dateTime = DisplayedTimeInterval.StartTime;
            }

            // Make sure the mark out is not before the mark in (continue to drag together)
            if (MarkIn.HasValue)
            {
                if (dateTime < MarkIn.Value)
                {
                    dateTime = MarkIn.Value;
                }
            }

            MarkOut = dateTime;
        }

        #endregion

        /// <summary>
        /// A new search clears both markers and records its bounds for later toggles.
        /// </summary>
        private void OnSearchStarted(object sender, SearchStartedEventArgs e)
        {
            this.searchStartTimeUtc = e.RecordingSearchCriteria.StartDateTimeUtc;
            this.searchEndTimeUtc = e.RecordingSearchCriteria.EndDateTimeUtc;

            MarkIn = null;
            MarkOut = null;
        }

        /// <summary>
        /// Leaves the markers alone and only refreshes the search bounds.
        /// </summary>
        private void OnSearchFinished(object sender, SearchFinishedEventArgs e)
        {
            this.searchStartTimeUtc = e.RecordingSearchCriteria.StartDateTimeUtc;
            this.searchEndTimeUtc = e.RecordingSearchCriteria.EndDateTimeUtc;
        }
    }
}

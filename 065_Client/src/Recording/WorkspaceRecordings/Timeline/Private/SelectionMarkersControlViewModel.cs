namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Configuration.Cameras.ScheduledExport.Data;
    using Client.Recording.Scrubbing;

    /// <summary>
    /// Places the IN and OUT markers on the timeline and moves them by the pixel offsets of a drag. The markers
    /// themselves live in the selection marker service; dragging one scrubs the playing recordings to it, as
    /// dragging the time marker does.
    /// </summary>
    public class SelectionMarkersControlViewModel : ViewModelBase, ISelectionMarkersControlViewModel
    {
        private readonly ISelectionMarkerService selectionMarkerService;
        private readonly IScrubbingService scrubbingService;
        private bool isScrubbing;

        public SelectionMarkersControlViewModel(ISelectionMarkerService selectionMarkerService,
                                                IScrubbingService scrubbingService,
                                                IRecordingWorkspaceEventMessenger recordingWorkspaceEventMessenger)
        {
            this.selectionMarkerService = selectionMarkerService;
            this.scrubbingService = scrubbingService;
            recordingWorkspaceEventMessenger.SubscribeOnUIThread<SelectionMarkersChangedEventArgs>(e => UpdateMarkers());
            UpdateMarkers();
        }

        public double ParentHeight
        {
            get { return this.Get<double>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Width of the timeline in pixels; the control gives its own width.
        /// </summary>
        public double TimelineWidth
        {
            get { return this.Get<double>(); }
            set
            {
                if (this.Set(value))
                {
                    UpdateMarkers();
                }
            }
        }

        public double MarkInPosition
        {
            get { return this.Get<double>(); }
            private set { this.Set(value); }
        }

        public double MarkOutPosition
        {
            get { return this.Get<double>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// The markers show while both are set.
        /// </summary>
        public Visibility MarkersVisibility
        {
            get { return this.Get<Visibility>(); }
            private set { this.Set(value); }
        }

        public void MoveMarkIn(double pixelOffset, IList<CameraRecordingsDO> cameraRecordings)
        {
            this.selectionMarkerService.MoveMarkIn(MarkInPosition + pixelOffset, TimelineWidth);
            UpdateMarkers();
            Scrub(this.selectionMarkerService.MarkIn, cameraRecordings);
        }

        public void MoveMarkOut(double pixelOffset, IList<CameraRecordingsDO> cameraRecordings)
        {
            this.selectionMarkerService.MoveMarkOut(MarkOutPosition + pixelOffset, TimelineWidth);
            UpdateMarkers();
            Scrub(this.selectionMarkerService.MarkOut, cameraRecordings);
        }

        /// <summary>
        /// Ends the scrubbing a drag of either marker started.
        /// </summary>
        public void DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (this.isScrubbing)
            {
                this.isScrubbing = false;
                this.scrubbingService.StopScrubbing();
            }
        }

        private void Scrub(DateTime? position, IList<CameraRecordingsDO> cameraRecordings)
        {
            if (!this.isScrubbing)
            {
                this.isScrubbing = true;
                this.scrubbingService.StartScrubbing(cameraRecordings.Select(r => new CameraId(r.Camera.Id, r.Camera.ServerId)).ToList(), true);
            }

            // Views of two minutes or less use cheap frames, as the time marker's scrubbing does.
            this.scrubbingService.UpdateFrame(position, cameraRecordings, this.selectionMarkerService.DisplayedTimeInterval.Duration.TotalMinutes <= 2);
        }

        private void UpdateMarkers()
        {
            var markIn = this.selectionMarkerService.MarkIn;
            var markOut = this.selectionMarkerService.MarkOut;
            var displayedTimeInterval = this.selectionMarkerService.DisplayedTimeInterval;

            MarkersVisibility = markIn.HasValue && markOut.HasValue ? Visibility.Visible : Visibility.Collapsed;
            if (markIn.HasValue)
            {
                MarkInPosition = displayedTimeInterval.DateTimeToPoint(markIn.Value, TimelineWidth);
            }

            if (markOut.HasValue)
            {
                MarkOutPosition = displayedTimeInterval.DateTimeToPoint(markOut.Value, TimelineWidth);
            }
        }
    }
}

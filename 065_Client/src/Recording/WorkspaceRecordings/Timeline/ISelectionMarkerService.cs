using System;

using Client.Configuration.Cameras.ScheduledExport.Data;
using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

namespace Client.Recording.WorkspaceRecordings.Timeline
{
    /// <summary>
    /// Service that handles IN and OUT markers on the timeline.
    /// </summary>
    public interface ISelectionMarkerService
    {
        /// <summary>
        /// The currently displayed interval on the timeline.
        /// </summary>
        DateTimeIntervalDO DisplayedTimeInterval { get; }
        /// <summary>
        /// Interval chosen with IN and OUT; MarkIn and MarkOut are null when not set.
        /// </summary>
        DateTimeIntervalDO SelectedInterval { get; }
        DateTime? MarkIn { get; }
        DateTime? MarkOut { get; }

        /// <summary>
        /// Sets or clears the markers at the clock position.
        /// </summary>
        void ToggleSelectionMarkers(DateTime clockPosition);

        /// <summary>
        /// The marker position is in pixels of a timeline that is totalWidth wide.
        /// </summary>
        void MoveMarkIn(double markerPosition, double totalWidth);
        void MoveMarkOut(double markerPosition, double totalWidth);
    }
}

/*
 * Moves the in and out selection markers by a pixel offset, given the per-camera recordings,
 * inside a parent whose height can be set.
 */
using System.Collections.Generic;

using Client.Configuration.Cameras.ScheduledExport.Data;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    public interface ISelectionMarkersControlViewModel
    {
        double ParentHeight { get; set; }
        void MoveMarkIn(double pixelOffset, IList<CameraRecordingsDO> cameraRecordings);
        void MoveMarkOut(double pixelOffset, IList<CameraRecordingsDO> cameraRecordings);
    }
}

/*
 * Sorts camera recordings into the order of a given camera list. Each item's (camera id, server
 * id) pair is looked up there.
 */
using System.Collections.Generic;
using Client.Common;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    public class CameraRecordingsComparer : IComparer<CameraRecordingsDO>
    {
        private readonly IList<CameraId> cameraIds;

        public CameraRecordingsComparer(IList<CameraId> cameraIds)
        {
            this.cameraIds = cameraIds;
        }

        public int Compare(CameraRecordingsDO x, CameraRecordingsDO y)
        {
            CameraId cameraIdX = new CameraId(x.Camera.Id.Value, x.Camera.ServerId);
            CameraId cameraIdY = new CameraId(y.Camera.Id.Value, y.Camera.ServerId);

            // IndexOf returns -1 for cameras not in the list, so those sort ahead of every listed
            // camera; the subtraction gives the order.
            return cameraIds.IndexOf(cameraIdX) - cameraIds.IndexOf(cameraIdY);
        }
    }
}

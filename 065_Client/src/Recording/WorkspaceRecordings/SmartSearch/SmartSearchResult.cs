/*
 * Describes one smart search hit as a camera plus the start and end time of the found span. All
 * properties stay settable after construction.
 */
using System;
using Client.Common;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public class SmartSearchResult
    {
        public SmartSearchResult(CameraId cameraId, DateTime startTime, DateTime endTime)
        {
            CameraId = cameraId;
            StartTime = startTime;
            EndTime = endTime;
        }

        public CameraId CameraId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}

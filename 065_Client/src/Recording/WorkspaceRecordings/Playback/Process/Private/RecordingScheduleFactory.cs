/*
 * Schedules each camera's recordings separately and merges all the markers into one list sorted by
 * ScheduledRecording's default ordering.
 */
using System.Collections.Generic;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.Playback.Process.Private
{
    public static class RecordingScheduleFactory
    {
        public static IList<ScheduledRecording> Schedule(
            IEnumerable<CameraRecordingsDO> unsortedRecordings)
        {
            var sortedRecordings = new List<ScheduledRecording>();

            foreach (var cameraRecordings in unsortedRecordings)
            {
                // A fresh scheduler for each camera, because it keeps its queue and result in
                // instance fields.
                var scheduler = new CameraRecordingScheduler();
                sortedRecordings.AddRange(scheduler.ScheduleRecordings(cameraRecordings));
            }

            sortedRecordings.Sort();
            return sortedRecordings;
        }
    }
}

/*
 * Extends a sequence of per-camera recording sets with queries that cover all cameras at once. The
 * two recording queries flatten each camera's matches into one lazy sequence. The two start-time
 * searches ask each camera for its nearest start and pick the earliest next one or the latest
 * previous one.
 */
namespace Client.Configuration.Cameras.ScheduledExport.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class CameraRecordingsDOCollectionExtensions
    {
        /// <summary>
        /// Evaluated lazily: each camera's own GetRecordingsByDateTime runs only when the result is
        /// enumerated, and the results keep the cameras' order.
        /// </summary>
        public static IEnumerable<RecordingViewModel> GetRecordingsByDateTime(this IEnumerable<CameraRecordingsDO> cameraRecordingsCollection, DateTime dateTime)
        {
            return cameraRecordingsCollection.SelectMany(cameraRecordings => cameraRecordings.GetRecordingsByDateTime(dateTime));
        }

        public static IEnumerable<RecordingViewModel> GetRecordingsByInterval(this IEnumerable<CameraRecordingsDO> cameraRecordingsCollection, DateTimeIntervalDO dateTimeInterval)
        {
            return cameraRecordingsCollection.SelectMany(cameraRecordings => cameraRecordings.GetRecordingsByInterval(dateTimeInterval));
        }

        public static DateTime? FindNextStartTime(this IEnumerable<CameraRecordingsDO> cameraRecordingsCollection, DateTime offset)
        {
            if (cameraRecordingsCollection == null)
            {
                return null;
            }

            // Cameras with no matching start yield null and are dropped, so per-camera results of
            // 10:05, null and 10:02 give 10:02; a null collection or no match at all gives null.
            var recordingsWithValues = cameraRecordingsCollection.Select(recordings => recordings.FindNextStartTime(offset)).Where(dateTime => dateTime != null).ToList();
            return recordingsWithValues.Any() ? recordingsWithValues.Min() : null;
        }
        
        public static DateTime? FindPreviousStartTime(this IEnumerable<CameraRecordingsDO> cameraRecordingsCollection, DateTime offset)
        {
            if (cameraRecordingsCollection == null)
            {
                return null;
            }

            // Works like FindNextStartTime but takes the latest of the per-camera previous start
            // times, so 09:40, null and 09:55 give 09:55.
            var recordingsWithValues = cameraRecordingsCollection.Select(recordings => recordings.FindPreviousStartTime(offset)).Where(dateTime => dateTime != null).ToList();
            return recordingsWithValues.Any() ? recordingsWithValues.Max() : null;
        }
    }
}

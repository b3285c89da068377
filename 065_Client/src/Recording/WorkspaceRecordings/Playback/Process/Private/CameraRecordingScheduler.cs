/*
 * Turns one camera's possibly overlapping recordings into a flat list of start and end markers, so
 * that only one recording is active at any moment. Recordings are keyed by start time, priority
 * and sequence id in a sorted dictionary that serves as a work queue. The earliest key is taken
 * off and compared with the active recording. Any part that loses an overlap but outlasts the
 * winner goes back into the queue as a continuation starting where the winner ends. Each
 * ScheduleRecordings call resets the result list and the queue, which are instance fields, so
 * concurrent calls must not share an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.Private;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;

namespace Client.Recording.WorkspaceRecordings.Playback.Process.Private
{
    public class CameraRecordingScheduler
    {
        /// <summary>
        /// Markers emitted so far: a start (fresh or continuation) when a recording becomes active
        /// and an end when it stops being active.
        /// </summary>
        private List<ScheduledRecording> result;
        /// <summary>
        /// Pending recordings and continuation segments; entries are always taken from the first
        /// (earliest) key.
        /// </summary>
        private SortedDictionary<SchemaKey, RecordingViewModel> sortedRecordings;

        public IEnumerable<ScheduledRecording> ScheduleRecordings(CameraRecordingsDO cameraRecordings)
        {
            if (cameraRecordings == null)
            {
                throw new ArgumentNullException("cameraRecordings");
            }

            this.result = new List<ScheduledRecording>();
            this.sortedRecordings = new SortedDictionary<SchemaKey, RecordingViewModel>(new SchemaKeySorter());
            foreach (var recording in cameraRecordings.Recordings)
            {
                var sortKey = new SchemaKey(recording);
                // The sorter treats keys with equal start, priority and id as the same key even
                // when their end times differ, so only the first such recording is scheduled.
                if (this.sortedRecordings.ContainsKey(sortKey))
                {
                    Log.Warn(
                        "Two recordings have the same start time '{0}', priority '{1}' and id '{2}'",
                        recording.StartTime,
                        RecordingPriority.GetPriority(recording.RuleInfo),
                        recording.SequenceId);
                    continue;
                }

                this.sortedRecordings.Add(sortKey, recording);
            }

            // With no recordings the result stays empty; AddRecordingsToSchedule needs at least
            // one entry for First().
            if (this.sortedRecordings.Count > 0)
            {
                this.AddRecordingsToSchedule();
            }

            return this.result;
        }

        /// <summary>
        /// Emits a start for the earliest entry, then folds each later entry into the active one.
        /// PrioritizeRecordings can add continuation entries during the loop, so the loop runs
        /// until the queue drains, and the last active recording gets the closing end marker.
        /// </summary>
        private void AddRecordingsToSchedule()
        {
            var currentRecording = this.sortedRecordings.First();
            this.sortedRecordings.Remove(currentRecording.Key);

            this.AddStartTime(currentRecording);

            while (this.sortedRecordings.Count > 0)
            {
                var nextRecording = this.sortedRecordings.First();
                this.sortedRecordings.Remove(nextRecording.Key);

                currentRecording = this.PrioritizeRecordings(currentRecording, nextRecording);
            }

            this.AddEndTime(currentRecording);
        }

        /// <summary>
        /// Decides whether the active or the next recording is active after next's start, and
        /// returns the winner. Example: A runs 10:00-11:00 with priority 1 and B runs 10:15-10:30
        /// with priority 2. B wins and A is re-queued from 10:30, giving the markers A start, A
        /// end, B start. The following pass adds B end and an A continuation start at 10:30.
        /// </summary>
        private KeyValuePair<SchemaKey, RecordingViewModel> PrioritizeRecordings(
            KeyValuePair<SchemaKey, RecordingViewModel> currentRecording,
            KeyValuePair<SchemaKey, RecordingViewModel> nextRecording)
        {
            // No overlap, and touching ends count as none: close current and open next.
            if (currentRecording.Key.EndTime <= nextRecording.Key.StartTime)
            {
                this.AddEndTime(currentRecording);

                this.AddStartTime(nextRecording);

                return nextRecording;
            }
            
            // A higher priority value wins an overlap; equal priorities fall through, so the
            // already active recording keeps running.
            if (currentRecording.Key.Priority < nextRecording.Key.Priority)
            {
                // The rest of the preempted recording is re-queued only when it outlasts the
                // winner.
                if (currentRecording.Key.EndTime > nextRecording.Key.EndTime)
                {
                    this.AddRecordingSegment(currentRecording, nextRecording.Key.EndTime);
                }

                this.AddEndTime(currentRecording);

                this.AddStartTime(nextRecording);

                return nextRecording;
            }

            // Current keeps playing. The part of next that runs past current's end is re-queued
            // from that end time, and the part of next inside current's span is dropped.
            if (currentRecording.Key.EndTime < nextRecording.Key.EndTime)
            {
                this.AddRecordingSegment(nextRecording, currentRecording.Key.EndTime);
            }

            return currentRecording;
        }

        private void AddRecordingSegment(KeyValuePair<SchemaKey, RecordingViewModel> recording, DateTime startTime)
        {
            // The continuation key keeps the recording's end, priority and id but starts at the
            // given time, so it sorts by that time.
            var schemaKey = new SchemaKey(recording.Value, startTime);
            this.sortedRecordings.Add(schemaKey, recording.Value);
        }

        private void AddStartTime(KeyValuePair<SchemaKey, RecordingViewModel> recording)
        {
            // Continuations carry the explicit resume time; fresh starts use the bool overload
            // with true, while AddEndTime uses it with false.
            if (recording.Key.IsContinuation)
            {
                this.result.Add(new ScheduledRecording(recording.Value, recording.Key.StartTime));
            }
            else
            {
                this.result.Add(new ScheduledRecording(recording.Value, true));
            }
        }

        private void AddEndTime(KeyValuePair<SchemaKey, RecordingViewModel> recording)
        {
            this.result.Add(new ScheduledRecording(recording.Value, false));
        }

        private class SchemaKey
        {
            private readonly DateTime startTime;

            private readonly DateTime endTime;

            private readonly int priority;

            private readonly int recordingId;

            private readonly bool isContinuation;

            public SchemaKey(RecordingViewModel recording)
            {
                this.startTime = recording.StartTime;
                this.endTime = recording.EndTime;
                this.priority = RecordingPriority.GetPriority(recording.RuleInfo);
                this.recordingId = recording.SequenceId;
                this.isContinuation = false;
            }

            public SchemaKey(RecordingViewModel recording, DateTime startTime)
            {
                this.startTime = startTime;
                this.endTime = recording.EndTime;
                this.priority = RecordingPriority.GetPriority(recording.RuleInfo);
                this.recordingId = recording.SequenceId;
                this.isContinuation = true;
            }

            public DateTime StartTime
            {
                get { return this.startTime; }
            }

            public DateTime EndTime
            {
                get { return this.endTime; }
            }

            public int Priority
            {
                get { return this.priority; }
            }

            public int RecordingId
            {
                get { return this.recordingId; }
            }

            public bool IsContinuation
            {
                get { return this.isContinuation; }
            }
        }

        /// <summary>
        /// Orders by start time, then ascending priority value, then sequence id. With equal starts
        /// the lower value sorts first, so the higher-value recording is taken next and preempts
        /// it.
        /// </summary>
        private class SchemaKeySorter : IComparer<SchemaKey>
        {
            public int Compare(SchemaKey x, SchemaKey y)
            {
                if (x.StartTime.CompareTo(y.StartTime) != 0)
                {
                    return x.StartTime.CompareTo(y.StartTime);
                }

                if (x.Priority.CompareTo(y.Priority) != 0)
                {
                    return x.Priority.CompareTo(y.Priority);
                }

                return x.RecordingId.CompareTo(y.RecordingId);
            }
        }
    }
}
